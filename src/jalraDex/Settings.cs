/*
 * User settings whose stored fields are the mode, digit count and sample flag. The two derived
 * values are marked Ignored so the Cloud Firestore plugin does not store them. The constructor
 * applies device-based defaults.
 */
using Plugin.CloudFirestore.Attributes;

using TorvoVik.Utils;

namespace jalraDex
{
	public class Settings
	{
		public const string ModeCardKey = "card";
		public const string ModePopupKey = "popup";

		#region Properties

		public string RecordMode { get; set; }
		public byte AnalyzeDigits { get; set; }
		public bool GeneralSample { get; set; }

		/// <summary>
		/// Any RecordMode other than "card", including null, maps to Popup.
		/// </summary>
		[Ignored] public MetricsMode MetricsMode => RecordMode == ModeCardKey ? MetricsMode.Card : MetricsMode.Popup;
		/// <summary>
		/// Builds a .NET fixed-point format string. For example, AnalyzeDigits 1 gives "F1", which
		/// formats 3.14159 as "3.1".
		/// </summary>
		[Ignored] public string FloatFormat => string.Format("F{0}", AnalyzeDigits);

		#endregion

		#region Constructor

		public Settings()
		{
			SetDefaults();
		}

		public void SetDefaults()
		{
			// Tablets default to card mode and phones to popup mode.
			RecordMode = DXDevice.IsTablet ? ModeCardKey : ModePopupKey;
			AnalyzeDigits = 1;
			GeneralSample = true;
		}

		#endregion
	}
}
