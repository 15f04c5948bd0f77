// Stand-in for Syncfusion.XForms.ProgressBar (SfCircularProgressBar): a ring that holds its progress settings and shows its content view.
using Xamarin.Forms;

namespace Syncfusion.XForms.ProgressBar
{
    public enum IndeterminateEasingEffects
    {
        CubicOut = 0
    }

    /// <summary>
    /// Every setting is only stored and no ring is drawn, whereas Syncfusion draws the progress
    /// ring.
    /// </summary>
    public class SfCircularProgressBar : ContentView
    {
        public bool ShowProgressValue { get; set; }
        public Color ProgressColor { get; set; }
        public Color TrackColor { get; set; }
        public double TrackInnerRadius { get; set; }
        public double TrackOuterRadius { get; set; }
        public double IndicatorInnerRadius { get; set; }
        public double IndicatorOuterRadius { get; set; }
        public IndeterminateEasingEffects IndeterminateEasingEffect { get; set; }
        public double IndeterminateAnimationDuration { get; set; }
        public bool IsIndeterminate { get; set; }
        public double Progress { get; set; }
    }
}
