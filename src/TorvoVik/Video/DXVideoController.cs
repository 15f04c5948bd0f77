using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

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

	/// <summary>
	/// interface to define how device must pick video file then pass to media player
	/// </summary>
	public interface DXVideoPicker {
		/// <summary>
		/// Async because picking waits on the user and the native picker UI.
		/// </summary>
		Task<string> GetVideoFileAsync();
	};
}
