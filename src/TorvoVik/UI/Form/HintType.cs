using System.Runtime.CompilerServices;
using Xamarin.Forms;
using TorvoVik.UI.Form.Control;

namespace TorvoVik.UI.Form {
	/// <summary>
	/// Cell editor/entry hint/error placeholder display type
	/// </summary>
	public enum HintType {
		None,           //no placeholder
		Required,       //required
		/// <summary>
		/// RequiredMin and RequiredMax compare length, while RequiredRange checks the value itself.
		/// </summary>
		RequiredMin,    //required with min length for comparison
		RequiredMax,    //required with max length for comparison
		RequiredRange,  //required, check for range of values
		Email,          //valid email format needs supplied
		/// <summary>
		/// Entries are split on spaces, so every item must be a valid email on its own.
		/// </summary>
		EmailList,      //a list of email separated with space, valid email format expected
		URL,            //valid URL (http, www, .com etc) format needs supplied
		/// <summary>
		/// Rule as stated: at least 8 characters, with upper case, lower case and digits.
		/// </summary>
		Password,       //valid password format needs supplied (min 8 length with upper/lower case characters & numbers at least
		Date,			//valid date required
		Duration,       //value duration required
		/// <summary>
		/// Checks a media source instead of text, unlike every other hint.
		/// </summary>
		Video,          //valid video MediaElement source required
	}
}
