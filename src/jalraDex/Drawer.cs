/*
 * Builds the settings drawer: a scrolling list of setting groups above a fixed footer that shows
 * an About link and the app version. SettingsContent fills each control from Shell.Settings. It
 * registers itself as the shell's drawer-closed callback, and when the drawer closes it writes
 * changed values back, saves them through the current user, and refreshes the affected views.
 * SettingsFooter opens a popup anchored at its info icon that holds the SettingsAbout credits
 * text. The toolbar creates a new SettingsDrawer each time settings are opened, so this wiring
 * runs again on every open.
 */
using System;
using System.Threading.Tasks;
using TorvoVik.UI;
using TorvoVik.UI.Container;
using TorvoVik.UI.Control;
using TorvoVik.UI.Control.Button;
using TorvoVik.UI.Form;
using TorvoVik.UI.Form.Control;
using TorvoVik.UI.Layout;
using TorvoVik.Utils;
using Xamarin.Forms;

namespace jalraDex
{
    /// <summary>
    /// Base type for the views the toolbar shows in a drawer; subclasses can override Drawer to
    /// receive the host drawer.
    /// </summary>
    public class ToolBarDrawer : DXGridLayout
    {
        public virtual DXDrawer Drawer { get; set; }
    }

    public class SettingsDrawer : ToolBarDrawer
    {
        private readonly SettingsContent content;

        /// <summary>
        /// Only the setter is overridden. It forwards the drawer to the content instead of storing
        /// it here.
        /// </summary>
        public override DXDrawer Drawer
        {
            set { content.Drawer = value; }
        }

        public SettingsDrawer()
        {
            BackgroundColor = DXStyle.Light2;
            Padding = DXUtils.NoPadding;

            content = new SettingsContent();

            // The content takes all height left over after the fixed 56-point footer row that is
            // added below it.
            AddStarRow();
            Add(content, 0, 0);

            var footer = new SettingsFooter();

            AddFixedRow(56);
            Add(footer, 0, 1);
        }
    }

    /// <summary>
    /// Shows one form group per settings area inside a scroll view and saves them together when the
    /// drawer closes.
    /// </summary>
    public class SettingsContent : DXScroll
    {
        private readonly DXStackLayout layout;
        private readonly Settings settings;

        /// <summary>
        /// Each group is inset 24 points on the left, top and right, with no bottom gap, so the
        /// groups stack tightly.
        /// </summary>
        public static readonly Thickness GroupPadding = new Thickness(24, 24, 24, 0);

        public DXDrawer Drawer { get; set; }

        private DXFormControlList recordGroup;
        private DXSelectorField recordMode;

        private DXFormControlList analyzeGroup;
        private DXStepper analyzeDigits;

        private DXFormControlList generalGroup;
        private DXCheckboxField generalSample;

        public SettingsContent()
        {
            // Keeps the shared settings object so the Save methods write straight into it.
            settings = Shell.Settings;

            BackgroundColor = DXStyle.Light4;
            Padding = DXUtils.NoPadding;
            
            layout = new DXStackLayout()
            {
                BackgroundColor = DXStyle.Light4,
                Padding = new Thickness(0, 0, 0, DXDevice.IsIOS ? 10 : 30),
                Spacing = 0,
                Orientation = StackOrientation.Vertical
            };

            // The call order sets the top-to-bottom order of the groups in the stack.
            AddRecord();
            AddAnalyze();
            AddGeneral();

            // Registers OnClosed so closing the drawer triggers the save; OnClosed clears this
            // callback again.
            Shell.Instance.DrawerClosed = OnClosed;
            
            Content = layout;

            MessagingCenter.Subscribe<DXFormControl>(this, "FormControl.Changed", OnControlChanged);
        }

        /// <summary>
        /// True if any of the three groups reports a change from the values it was initialised
        /// with.
        /// </summary>
        private bool HasChanges()
        {
            return recordGroup.HasChanges()
                || analyzeGroup.HasChanges()
                || generalGroup.HasChanges();
        }

        /// <summary>
        /// With no changes, nothing is saved and the method only removes its subscription and
        /// callback. With changes, the spinner stays up while all groups are written to settings
        /// and awaited through the user update, then the views are refreshed.
        /// </summary>
        public async void OnClosed()
        {
            if (HasChanges())
            {
                DXSpinner.Instance.Start(true);

                await SaveAll();
                // Runs after the save, so any view it refreshes can read the new values from
                // settings.
                UpdateUI();

                DXSpinner.Instance.Stop();
            }

            // Removes the message subscription and clears the shell callback, so later drawer
            // closes no longer reach this instance.
            MessagingCenter.Unsubscribe<DXFormControl>(this, "FormControl.Changed");
            Shell.Instance.DrawerClosed = null;
        }

        /// <summary>
        /// Copies every control's value into settings, including unchanged ones, then persists once
        /// through the current user.
        /// </summary>
        private async Task SaveAll()
        {
            SaveRecord();
            SaveAnalyze();
            SaveGeneral();
            await Shell.CurrentUser.UpdateSettings();
        }

        /// <summary>
        /// Checks each group's HasChanges again. Record changes update the metrics mode of an open
        /// record form, and general changes refresh the page stack only if it is visible. Analyze
        /// changes need no refresh here.
        /// </summary>
        private void UpdateUI()
        {
            var shell = Shell.Instance;

            if (recordGroup.HasChanges())
            {
                if(shell.RecordForm != null) shell.RecordForm.UpdateMetricsMode(true);
            }

            if (generalGroup.HasChanges())
            {
                var pageStack = shell.PageStack;
                if (pageStack.IsVisible) pageStack.Refresh();
            }
        }

        private void AddRecord()
        {
            recordGroup = new DXFormControlList(false)
            {
                Padding = GroupPadding,
                Title = DXString.Get("settings.record"),
                Color = DXStyle.Light4,
                IsSettings = true
            };

            recordMode = new DXSelectorField()
            {
                Key = "record.mode",
                Title = "settings.record.mode",
                Items = "settings.record.mode",
                SelectedItem = settings.RecordMode,
                Help = "settings.record.mode"
            };

            // Every group follows the same sequence: create the list, add its single control, call
            // Init, then add the group's View to the stack.
            recordGroup.Add(recordMode, false, false);
            recordGroup.Init();
            layout.Add(recordGroup.View);
        }

        private void SaveRecord()
        {
            // The as cast stores null if the selector returns anything other than a string.
            settings.RecordMode = recordMode.GetObject() as string;
        }

        private void AddAnalyze()
        {
            analyzeGroup = new DXFormControlList(false)
            {
                Padding = GroupPadding,
                Title = DXString.Get("settings.analyze"),
                Color = DXStyle.Light4,
                IsSettings = true
            };

            analyzeDigits = new DXStepper()
            {
                Key = "digits",
                Title = "settings.analyze.digits",
                Number = settings.AnalyzeDigits,
                MinValue = 0,
                MaxValue = 3,
                Step = 1,
                IsLooping = true,
                Help = "settings.analyze.digits"
            };

            analyzeGroup.Add(analyzeDigits, false, false);
            analyzeGroup.Init();
            layout.Add(analyzeGroup.View);
        }

        private void SaveAnalyze()
        {
            // The narrowing cast to byte is safe for the stepper's range of 0 to 3.
            settings.AnalyzeDigits = (byte)analyzeDigits.GetInt();
        }

        private void AddGeneral()
        {
            generalGroup = new DXFormControlList(false)
            {
                Padding = GroupPadding,
                Title = DXString.Get("settings.general"),
                Color = DXStyle.Light4,
                IsSettings = true
            };

            generalSample = new DXCheckboxField()
            {
                Key = "general.sample",
                Text = "settings.general.sample",
                Checked = settings.GeneralSample,
                Help = "settings.general.sample"
            };

            generalGroup.Add(generalSample, false, false);
            generalGroup.Init();
            layout.Add(generalGroup.View);
        }

        private void SaveGeneral()
        {
            // This is an unboxing cast, so it throws if the checkbox returns null or a non-bool
            // value.
            settings.GeneralSample = (bool)generalSample.GetObject();
        }

        private void OnControlChanged(DXFormControl control)
        {
        }
    }

    /// <summary>
    /// Footer row laid out in three columns: a 26-point info icon, the About link sized to its
    /// text, and the version label pushed to the right end.
    /// </summary>
    public class SettingsFooter : DXGridLayout
    {
        private readonly DXIconButton aboutIcon;
        private readonly DXTextButton aboutLink;

        public SettingsFooter()
        {
            BackgroundColor = DXStyle.Light2;
            Padding = new Thickness(20, 16);

            aboutIcon = new DXIconButton()
            {
                Resource = "info",
                IconColor = DXStyle.Action,
                Horizontal = LayoutOptions.Start,
                Vertical = LayoutOptions.Center,
                IsSticky = true,
                ButtonTapped = OnAboutTapped
            };

            AddFixedColumn(26);
            Add(aboutIcon, 0, 0);

            // The chained assignment sets the footer's own Margin and also keeps the value in
            // offset, which the link and the version label reuse. On platforms other than iOS this
            // lifts them by 4 points.
            var offset = Margin = DXDevice.IsIOS ? DXUtils.NoPadding : new Thickness(0, -4, 0, 0);

            aboutLink = new DXTextButton()
            {
                Resource = "settings.about",
                TextColor = DXStyle.Action,
                Font = DXLabel.FontType.Roboto,
                Size = 16,
                Margin = offset,
                Horizontal = LayoutOptions.Start,
                Vertical = LayoutOptions.Center,
                IsSticky = true,
                ButtonTapped = OnAboutTapped
            };

            AddAutoColumn();
            Add(aboutLink, 1, 0);

            var text = DXString.Get("settings.version");
            var version = App.AppVersion;

            // The label shows the localised version caption, a space, and App.AppVersion.
            var verLabel = new DXLabel()
            {
                Text = text + " " + version,
                TextColor = DXStyle.Dark4,
                FontResource = DXLabel.FontType.Roboto,
                FontSize = 14,
                Margin = offset,
                VAlign = TextAlignment.Center,
                Horizontal = LayoutOptions.End,
                Vertical = LayoutOptions.Center
            };

            AddStarColumn();
            Add(verLabel, 2, 0);
        }

        /// <summary>
        /// The popup is anchored at the icon even when the text link was tapped.
        /// </summary>
        private void OnAboutTapped()
        {
            var popup = new DXPopup(DXString.Get("settings.about"), new SettingsAbout())
            {
                PopupClosed = OnAboutClosed
            };

            popup.ShowFromView(aboutIcon);
        }

        /// <summary>
        /// A tap on the link is passed through the icon, so both taps take the same path and the
        /// icon shows the pressed state.
        /// </summary>
        private void OnAboutTapped(object data)
        {
            aboutIcon.Tap();
        }

        /// <summary>
        /// Both buttons are sticky, so they are reset here to drop their pressed state once the
        /// popup closes.
        /// </summary>
        private void OnAboutClosed()
        {
            aboutIcon.Reset();
            aboutLink.Reset();
        }
    }

    public class SettingsAbout : DXScroll
    {
        public SettingsAbout()
        {
            BackgroundColor = DXStyle.Light4;
            // The about content is fixed at 300 by 300 and scrolls if the three labels are taller
            // than that.
            Padding = 20;
            HeightRequest = 300;
            WidthRequest = 300;

            var layout = new DXStackLayout()
            {
                BackgroundColor = DXStyle.Light4,
                Orientation = StackOrientation.Vertical,
                Padding = 0,
                Spacing = 20,
                Horizontal = LayoutOptions.Center,
                Vertical = LayoutOptions.Center
            };

            layout.Add(CreateLabel("about.credits"));
            layout.Add(CreateLabel("about.legal"));
            layout.Add(CreateLabel("about.thanks"));

            Content = layout;
        }

        private DXLabel CreateLabel(string resource)
        {
            return new DXLabel()
            {
                Resource = resource,
                TextColor = DXStyle.Dark1,
                FontResource = DXLabel.FontType.Roboto,
                FontSize = 14,
                LineBreakMode = LineBreakMode.WordWrap,
                HAlign = TextAlignment.Center,
                Horizontal = LayoutOptions.Center,
                Vertical = LayoutOptions.Center
            };
        }
    }
}
