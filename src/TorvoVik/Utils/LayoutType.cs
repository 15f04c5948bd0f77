namespace TorvoVik.Utils {
	/// <summary>
	/// Layout orientation and orientation/height
	/// </summary>
	public enum LayoutType {
		/// <summary>
		/// Plain values describe orientation only; the Wide and Mobile pairs add a size class on
		/// top of it.
		/// </summary>
		Landscape,
		Portrait,
		WideLandscape,
		WidePortrait,
		MobileLandscape,
		MobilePortrait,
		/// <summary>
		/// Used as a default argument: the receiver reads the layout itself.
		/// </summary>
		Local,
	}
}
