/*
 * Builds the recording screen as a drill bar over a set of group columns and passes start, stop,
 * pause, resume and layout calls down to them. Start must run before Stop, since Stop uses the
 * activity that Start stores. The metrics mode is read from the user's settings, and the layout
 * runs again only when that mode changes while the form is visible.
 */
using System.Threading.Tasks;
using TorvoVik.UI;
using TorvoVik.UI.Layout;
using TorvoVik.Utils;

namespace jalraDex
{
  public class RecordForm : DXAbsoluteLayout
  {
    private readonly DrillBar drillBar;
    private readonly GroupColumns groupColumns;

    private Activity activity;
    private MetricsMode currentMode;

    public bool IsRunning { get; private set; }

    public RecordForm()
    {
      IsRunning = false;
      BackgroundColor = DXStyle.Dark1;
      Padding = 0;

      drillBar = new DrillBar();
      Add(drillBar.Background);
      Add(drillBar);

      groupColumns = new GroupColumns(this);
      Add(groupColumns);

      // Passing false records the mode without laying out, because nothing has been sized yet.
      UpdateMetricsMode(false);
    }

    public async Task Start(Activity activity)
    {
      this.activity = activity;
      IsRunning = true;
      // Read before the activity is started, so it holds the state the activity had on entry. The
      // undo history is cleared before a restore refills it.
      var restore = activity.IsInProgress;

      if (activity.IsNew)
        await activity.Start();

      RecordUndo.Instance.Clear();
      drillBar.Start(activity);
      groupColumns.Start(activity);

      if (restore)
      {
        await RecordUndo.Instance.Restore(activity);
        drillBar.Restore();
      }

      DXTimer.Instance.Start();
    }

    public void Stop()
    {
      IsRunning = false;
      activity.Stop();
      DXTimer.Instance.Stop();
    }

    public void Pause()
    {
      drillBar.Pause();
    }

    public void Resume()
    {
      drillBar.Resume();
    }

    public void UpdateMetricsMode(bool update = true)
    {
      var mode = Shell.Settings.MetricsMode;

      if (mode != currentMode)
      {
        currentMode = mode;

        if (update && IsVisible)
          UpdateLayout();
      }
    }

    public override void UpdateLayout(LayoutType type = LayoutType.Local)
    {
      drillBar.UpdateLayout(type);
      groupColumns.UpdateLayout(type, currentMode);

      var screenHt = DXDevice.ScreenHt(true);
      var barHt = DrillBar.ViewHt;
      var spaceHt = screenHt - barHt;
      var contentHt = groupColumns.ViewHt;
      // Clamps the columns to the room left under the bar. For example, a screen 800 high with a
      // bar of 100 leaves 700, so content 500 high gets 500 and content 900 high gets 700.
      var viewHt = System.Math.Min(spaceHt, contentHt);

      SetWidthBounds(drillBar.Background, 0, barHt);
      SetWidthBounds(drillBar, 0, barHt);
      SetWidthBounds(groupColumns, barHt, viewHt);
    }

  } // end of class
} // end of namespace
