namespace TorvoVik.UI.Form.Control {
	/// <summary>
	/// Duration is a separate picker mode from Time, for a length rather than a time of day.
	/// </summary>
	public enum PickerType { Date, Time, Duration }
}
