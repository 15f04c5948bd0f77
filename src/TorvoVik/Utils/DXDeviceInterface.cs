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
