/*
 * Declares MetricsMode with exactly two values, Card and Popup, Card being the default.
 */
using TorvoVik.Utils;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace jalraDex {
	public enum MetricsMode { Card, Popup }
}
