/*
 * Places a per-player stopwatch in the view's second row and records a stat when it stops. The
 * timer follows the group's global timer through messages. Every stop from running, whether local
 * or driven by the group, calls OnTimerStopped, which saves a "stop" stat holding the elapsed
 * value. HandleUndo does nothing in this view.
 */
using static TorvoVik.UI.DXStyle;

using Xamarin.Forms;

namespace jalraDex
{
    public class PluginTimeStopwatchView : PluginView
    {
        # region Private constants

        private const string StopAction = "stop";

        # endregion

        # region Protected methods

        protected override void InitLogic()
        {
            base.InitLogic();
        }

        protected override void RecordStat(Stat stat, float? value)
        {
            base.RecordStat(stat, value);
        }

        protected override void HandleUndo(Stat stat)
        {
            
        }

        protected override void InitUI()
        {
            base.InitUI();

            var timer = new PluginTimer(false, group)
            {
                TimerSize = 24d,
                Horizontal = LayoutOptions.Start,
                Vertical = LayoutOptions.Center,
                Stopped = OnTimerStopped
            };

            row2.Add(timer, 0, 0);
        }
        
        # endregion

        # region Private methods

        private async void OnTimerStopped(long elapsed)
        {
            var stat = new Stat
            {
                Action = StopAction,
                Value = elapsed
            };

            await CreateStat(stat);
        }

        # endregion
    }
}
