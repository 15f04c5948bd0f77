using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace TorvoVik.Video {
	/// <summary>
	/// interface to define how media must be selected from native framework
	/// </summary>
	public interface DXVideoController {
		DXVideoStatus Status { get; set; }
		/// <summary>
		/// Settable so the native player can publish the length once it is known.
		/// </summary>
		TimeSpan Duration { get; set; }
	}
}
