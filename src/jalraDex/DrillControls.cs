/*
 * Provides the pause, end and undo buttons shown while recording, plus the undo history beside
 * them. Pause closes the record form. End asks for confirmation before stopping the recording and
 * closing the form. Undo pops the last entry from the history.
 */
using System;
using System.Resources;
using TorvoVik.UI.Alert;
using TorvoVik.UI.Layout;
using TorvoVik.Utils;
using Xamarin.Forms;

namespace jalraDex
{
    public class DrillControls : DXAbsoluteLayout
    {
        private readonly ButtonRound pauseBtn;
        private readonly ButtonRound endBtn;
        private readonly ButtonRound undoBtn;
        private readonly DrillUndoHistory history;
        private Activity activity;

        public DrillControls()
        {
            Padding = 0;
            Margin = 0;
            pauseBtn = new ButtonRound(this) { Resource = "pause", Title = "record.pause", Color = TorvoVik.UI.DXStyle.Warn, ButtonTapped = OnPauseTapped};
            endBtn = new ButtonRound(this) { Resource = "stop", Title = "record.end", Color = TorvoVik.UI.DXStyle.Negative, ButtonTapped = OnEndTapped};
            undoBtn = new ButtonRound(this) { Resource = "undo", Title = "record.undo", Color = TorvoVik.UI.DXStyle.Positive, IsDisabled = true, ButtonTapped = OnUndoTapped};
            history = new DrillUndoHistory { Vertical = LayoutOptions.StartAndExpand };
            Add(history);
            // Any pushed undo entry turns the undo button on; it goes off again when popping
            // empties the history or a new start clears it.
            MessagingCenter.Subscribe<RecordUndo, Stat>(this, "RecordUndoPush", (sender, evt) =>
                {
                    undoBtn.IsDisabled = false;
                });
        }

        /// <summary>
        /// Start must run before end is tapped, because OnEndTapped reads the activity stored here.
        /// </summary>
        public void Start(Activity activity)
        {
            this.activity = activity;
            history.Reset();
            // The history starts empty, so there is nothing to undo until a push.
            undoBtn.IsDisabled = true;
        }

        private void OnPauseTapped()
        {
            Shell.Instance.HideRecordForm();
        }

        private void OnEndTapped()
        {
            // The activity's type name fills both the alert title and the message.
            var typeName = activity.TypeName;
            DXAlert.ShowNegativeCancel("record.end.title", typeName, "record.end.msg", typeName, "alert.end", OnEndConfirmed, null);
        }

        private void OnEndConfirmed()
        {
            var shell = Shell.Instance;
            shell.RecordForm.Stop();
            shell.HideRecordForm();
        }

        /// <summary>
        /// PopStat reports whether the history is now empty, which decides whether undo stays
        /// enabled.
        /// </summary>
        private async void OnUndoTapped()
        {
            bool empty = await history.PopStat();
            undoBtn.IsDisabled = empty;
        }

        /// <summary>
        /// Buttons are 40 wide and sit 55 apart, at x 0, 55 and 110, all 10 above the top. The
        /// history starts at x 160, 12 above the top on phones and 13 elsewhere. It is 300 wide and
        /// as tall as DrillBar.ViewHt.
        /// </summary>
        public override void UpdateLayout(LayoutType type)
        {
            double wd = 40;
            double margin = 15;
            double xdiff = wd + margin;
            double yoffset = -10;
            pauseBtn.Layout(0, yoffset, wd);
            endBtn.Layout(xdiff, yoffset, wd);
            undoBtn.Layout(xdiff * 2, yoffset, wd);
            double yAdj = DXDevice.IsMobile ? 2 : 3;
            SetBounds(history, (xdiff * 3) - 5, yoffset - yAdj, 300, DrillBar.ViewHt);
            history.UpdateLayout(type);
        }
    }
}
