using Xamarin.Forms;

namespace TorvoVik.Utils {
	/// <summary>
	/// Interface define how device must provide functionality of getting current orientation,
	/// screen width/height and statusbar/navigation bar height
	/// </summary>
	public interface DXDeviceInterface {
		/// <summary>
		/// Lets callers branch on emulator versus real hardware; how that is detected is left to
		/// each platform.
		/// </summary>
		bool IsSimulator();
		double GetScreenWd();
		double GetScreenHt();
		double GetStatusBarHt();
		void SetStatusBarColor(Color color);
		/// <summary>
		/// Unlike the other screen measures, the navigation bar height is an int, so callers mixing
		/// it with the double sizes must convert.
		/// </summary>
		int GetNavBarHt();
		void SetNavBarColor(Color color);
		void LockOrientation(bool locked);
	}
}
