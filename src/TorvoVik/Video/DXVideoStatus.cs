namespace TorvoVik.Video {
	/// <summary>
	/// Video player status
	/// </summary>
	public enum DXVideoStatus {
		/// <summary>
		/// Holds until the player has loaded a source, so play and pause controls should check for
		/// it first.
		/// </summary>
		NotReady,
		Playing,
		Paused
	}
}
