/*
 * Declares the FieldType values; None comes first, so it is the enum's default.
 */
using Xamarin.Forms;
using TorvoVik.UI.Form;


namespace TorvoVik.UI.Form.Control {
	public enum FieldType {
		None,
		CapitalizeWords,
		AllCaps,
		Numbers,
		Email,
		EmailList,
		URL,
		Password,
	}
}
