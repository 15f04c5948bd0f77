using System.Threading.Tasks;

namespace TorvoVik.Video {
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
