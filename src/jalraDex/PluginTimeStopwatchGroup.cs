/*
 * Places the group's global stopwatch in column 0, spanning two rows. Its start, pause, stop and
 * reset are broadcast to the player timers of the same group.
 */
using static TorvoVik.UI.DXStyle;

using Xamarin.Forms;

namespace jalraDex
{
    public class PluginTimeStopwatchGroup : PluginGroup
    {
        # region Protected methods

        protected override void InitLogic()
        {
            base.InitLogic();
        }

        protected override void InitUI()
        {
            base.InitUI();

            var timer = new PluginTimer(true, group)
            {
                TimerSize = 24d,
                Horizontal = LayoutOptions.End,
                Vertical = LayoutOptions.Center
            };

            Add(timer, 0, 0, 1, 2);
        }

        # endregion
    }
}
