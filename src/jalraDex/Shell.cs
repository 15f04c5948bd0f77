/*
 * Runs the app's single page, which stacks the app bar, path bar, launch pages, navigation pages,
 * record form, data and analyze forms, drawer and spinner in one absolute layout. Show and Hide
 * methods switch these areas by their visibility flags and usually call UpdateLayout, which sizes
 * each visible area from the screen, app bar and path bar heights and then lays out the visible
 * children. Data and analyze forms are inserted into the layout only while shown and removed when
 * hidden. The order of Add and Insert calls decides what draws on top, with later children over
 * earlier ones.
 */
using System;
using TorvoVik.UI;
using TorvoVik.UI.Container;
using TorvoVik.UI.Control;
using TorvoVik.UI.Layout;
using TorvoVik.Utils;
using Xamarin.Forms;
using Xamarin.Essentials;
using Plugin.CloudFirestore;
using Newtonsoft.Json;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace jalraDex
{
  public class Shell : DXPage
  {
    private readonly DXContent dataForm;
    private readonly DXContent analyzeForm;
    private readonly DXOverlay drawerOverlay;
    private readonly DXDrawer drawer;

    private bool forcePortrait;
    private Activity currentActivity;

    // Singleton
    private static Shell instance;

    public Action DrawerClosed { get; set; }
    public Action DrawerReturned { get; set; }

    public static User CurrentUser { get; set; }
    /// <summary>
    /// Reads through CurrentUser, so CurrentUser must be set before anything reads Settings.
    /// RecordForm's constructor does read it.
    /// </summary>
    public static Settings Settings => CurrentUser.Settings;

    /// <summary>
    /// App bar at the top containing title, logo, and toolBar button.
    /// </summary>
    public AppBar AppBar { get; private set; }

    public ToolBar ToolBar => AppBar.ToolBar;

    /// <summary>
    /// Bar at the bottom representing current navigation path (ORGANIZATIONS > X > TEAMS > Y > SEASONS > ...)
    /// </summary>
    public PathBar PathBar { get; private set; }

    /// <summary>
    /// User login/new-account page(s).
    /// </summary>
    public LaunchStack LaunchStack { get; private set; }

    /// <summary>
    /// Navigation pages and content views.
    /// </summary>
    public PageStack PageStack { get; private set; }

    /// <summary>
    /// Stat recording interface.
    /// </summary>
    public RecordForm RecordForm { get; private set; }

    /// <summary>
    /// Height left for page content below the app bar and above the path bar. UpdateLayout sets it
    /// on each pass.
    /// </summary>
    public static double ContentHt { get; private set; }

    /// <summary>
    /// The main layout/stacklayout holding app header and page content.
    /// </summary>
    public DXAbsoluteLayout Layout { get; private set; }

    /// <summary>
    /// Force the device to portrait mode.
    /// </summary>
    public bool ForcePortrait
    {
      get => forcePortrait;
      set
      {
        forcePortrait = value;
        DXDevice.LockOrientation(value);
      }
    }

    private Shell()
    {
      BackgroundColor = DXStyle.Dark1;

      Layout = new DXAbsoluteLayout
      {
        BackgroundColor = DXStyle.Dark1
      };

      AppBar = new AppBar { IsVisible = false, HasBackButton = false, BackTapped = OnBackTapped };
      PathBar = new PathBar { IsVisible = false };
      LaunchStack = new LaunchStack { IsVisible = false };
      PageStack = new PageStack { IsVisible = false };
      dataForm = new DXContent { IsVisible = false };
      analyzeForm = new DXContent { IsVisible = false };
      drawerOverlay = new DXOverlay { IsVisible = false };

      drawer = new DXDrawer(Layout)
      {
        IsVisible = false,
        Closed = OnDrawerClosed,
        Returned = OnDrawerReturned
      };

      // DataForm and AnalyzeForm inserted in Layout when shown

      Layout.Add(LaunchStack);
      // Added in drawing order, so the app bar sits over the pages and the spinner, added last, is
      // on top of them all.
      Layout.Add(PageStack);
      Layout.Add(PathBar);
      Layout.Add(AppBar.Background);
      Layout.Add(AppBar);
      Layout.Add(DXSpinner.Instance);

      Content = Layout;
    }

    /// <summary>
    /// Created on first access, which runs the private constructor once.
    /// </summary>
    public static Shell Instance => instance ?? (instance = new Shell());

    private void EnableNavigation(bool enabled)
    {
      // The back button stays off with only one page on the stack, even when navigation is
      // enabled.
      AppBar.IsBackEnabled = enabled && PageStack.Count > 1;
      PathBar.IsBarEnabled = enabled;
    }

    public void HideAll()
    {
      HideAppBar();
      HidePageStack();
      HideDataForm();
      HideRecordForm();
      HideAnalyzeForm();
    }

    public void ShowDrawer(string title, ToolBarDrawer content)
    {
      // The check stops the overlay from being added to the layout twice when the drawer is
      // already open.
      if (!drawerOverlay.IsVisible)
      {
        drawerOverlay.IsVisible = true;
        Layout.Add(drawerOverlay);

        content.Drawer = drawer;
        drawer.Show(title, content);
      }
    }

    public void HideDrawer()
    {
      if (drawerOverlay.IsVisible)
      {
        drawerOverlay.IsVisible = false;
        // The overlay stays until the hide animation finishes, then the callback removes it; the
        // drawer slides out by its full width.
        drawer.Hide(() => Layout.Remove(drawerOverlay), DXDrawer.DefaultWd);
      }
    }

    public void ShowLaunch()
    {
      if (!LaunchStack.IsVisible)
      {
        LaunchStack.IsVisible = true;
        UpdateLayout();
      }
    }

    public void HideLaunch()
    {
      if (LaunchStack.IsVisible)
      {
        // Readies the app bar for the pages that follow login. It does not lay out again on its
        // own.
        AppBar.HasToolBar = true;
        AppBar.HasBackButton = false;
        AppBar.IsVisible = true;
        LaunchStack.IsVisible = false;
      }
    }

    public void HideAppBar()
    {
      if (AppBar.IsVisible)
        AppBar.IsVisible = false;
    }

    public void ShowPageStack(bool refresh = true)
    {
      if (!PageStack.IsVisible)
      {
        drawer.IsVisible = true;
        // Reads the current page, so the page stack must hold at least one page before it is
        // shown.
        AppBar.Title = PageStack.CurrentPage.Title;
        AppBar.Subtitle = null;
        AppBar.HasBackButton = PageStack.Count > 1;
        AppBar.IsVisible = true;

        // Runs while the stack is still hidden, so the page can refresh before it appears.
        if (refresh)
          PageStack.Refresh();

        PathBar.IsVisible = true;
        PageStack.IsVisible = true;

        UpdateLayout();
      }
    }

    public void HidePageStack()
    {
      if (PageStack.IsVisible)
      {
        // Don't hide the drawer because we want it to always stay on-screen.
        PageStack.IsVisible = false;
        PathBar.IsVisible = false;
      }
    }

    public bool IsFormVisible()
    {
      return dataForm.IsVisible || analyzeForm.IsVisible;
    }

    public void ShowDataForm(DXContent form)
    {
      if (!dataForm.IsVisible)
      {
        dataForm.Content = form;
        // Goes just below the layout's current last child, which at construction is the spinner.
        // Navigation is then turned off until the form is hidden.
        Layout.Insert(Layout.Count - 1, dataForm);

        dataForm.IsVisible = true;
        EnableNavigation(false);
        UpdateLayout();
        DXSpinner.Instance.Stop();
      }
    }

    public void HideDataForm(bool refresh = true)
    {
      if (dataForm.IsVisible)
      {
        dataForm.IsVisible = false;

        // The page stack is refreshed only if it is showing, so pages pick up what the form
        // changed.
        if (refresh && PageStack.IsVisible)
          PageStack.Refresh();

        Layout.Remove(dataForm);
        dataForm.Content = null;
        EnableNavigation(true);
        DXSpinner.Instance.Stop();
      }
    }

    public async Task ShowRecordForm(Activity activity)
    {
      // A new or different activity goes through RecordForm.Start. Showing the same activity again
      // skips Start, so its state carries on and only Resume runs.
      if (!activity.Equals(currentActivity))
      {
        currentActivity = activity;

        // The record form is made on first use and kept afterward. Its constructor reads
        // Shell.Settings.
        if (RecordForm == null)
        {
          RecordForm = new RecordForm { IsVisible = false };
          Layout.Add(RecordForm);
        }

        await RecordForm.Start(activity);
      }

      if (!RecordForm.IsVisible)
      {
        // Resumes before becoming visible and hides the bars and page stack, because the record
        // form takes the full screen height.
        RecordForm.Resume();
        RecordForm.IsVisible = true;
        AppBar.IsVisible = false;
        PathBar.IsVisible = false;
        PageStack.IsVisible = false;

        UpdateLayout();
      }
    }

    public void HideRecordForm()
    {
      if (RecordForm != null && RecordForm.IsVisible)
      {
        RecordForm.IsVisible = false;
        RecordForm.Pause();
        // ShowRecordForm hid the page stack, so this call brings it back with a refresh and a new
        // layout.
        ShowPageStack();
      }
    }

    public void ShowAnalyzeForm(AnalyzeForm form)
    {
      if (!analyzeForm.IsVisible)
      {
        DXSpinner.Instance.Start(true);
        analyzeForm.Content = form;
        // Inserted below the spinner, so the spinner shows over the form while it loads.
        Layout.Insert(Layout.Children.IndexOf(DXSpinner.Instance), analyzeForm);

        analyzeForm.IsVisible = true;
        AppBar.HasBackButton = true;
        UpdateLayout();
      }
    }

    public void HideAnalyzeForm()
    {
      if (analyzeForm.IsVisible)
      {
        analyzeForm.IsVisible = false;
        Layout.Remove(analyzeForm);
        analyzeForm.Content = null;
        // Clears the custom tool bar entry that an analyze form uses, by index 1, before
        // navigation comes back.
        ToolBar.RemoveCustom(1);

        EnableNavigation(true);
        PageStack.Refresh();
      }
    }

    private void OnDrawerClosed()
    {
      DrawerClosed?.Invoke();
      HideDrawer();
    }

    private void OnDrawerReturned()
    {
      DrawerReturned?.Invoke();
    }

    private void OnBackTapped()
    {
      // Back goes to the topmost area first: a launch page, then an open analyze form, then a page
      // on the stack. Otherwise it does nothing.
      if (LaunchStack.IsVisible)
      {
        LaunchStack.Pop(true);
      }
      else if (analyzeForm.IsVisible)
      {
        HideAnalyzeForm();
      }
      else if (PageStack.IsVisible)
      {
        PageStack.Pop(true);
      }
    }

    public override void Rotate() { }

    public override void UpdateLayout(LayoutType type = LayoutType.Local)
    {
      bool ios = DXDevice.IsIOS;
      double screenWd = DXDevice.ScreenWd(true);
      double screenHt = DXDevice.ScreenHt(true);
      double statusHt = DXDevice.StatusBarHt();
      double barHt = AppBar.GetViewHt();
      double pathHt = PathBar.GetViewHt();

      // Android already removes the status bar from the screen ht, but iOS does not.
      double contentHt = screenHt - barHt - (ios ? 0 : statusHt);
      double pageHt = contentHt - pathHt;

      ContentHt = pageHt;

      Layout.SetWidthBounds(AppBar.Background, 0, barHt);
      Layout.SetWidthBounds(AppBar, 0, barHt);

      if (PathBar.IsVisible)
        Layout.SetWidthBounds(PathBar, barHt + pageHt, pathHt);

      if (LaunchStack.IsVisible)
        Layout.SetWidthBounds(LaunchStack, barHt, contentHt);

      if (PageStack.IsVisible)
        Layout.SetWidthBounds(PageStack, barHt, pageHt);

      if (dataForm.IsVisible)
        Layout.SetWidthBounds(dataForm, barHt, contentHt);

      if (analyzeForm.IsVisible)
        Layout.SetWidthBounds(analyzeForm, barHt, contentHt);

      // The record form starts at y 0 and spans the whole screen height, over the app bar's place.
      if (RecordForm != null && RecordForm.IsVisible)
        Layout.SetWidthBounds(RecordForm, 0, screenHt);

      Layout.SetFullBounds(DXSpinner.Instance);

      // Each layout pass closes the drawer. It is placed against the right edge, then moved right
      // by its own width so it waits off screen until ShowDrawer slides it in.
      HideDrawer();
      double top = ios ? statusHt : 0;
      double width = DXDrawer.DefaultWd;

      Layout.SetFullBounds(drawerOverlay);
      // On iOS the drawer starts below the status bar. Its height runs from there to the bottom of
      // the content area.
      Layout.SetBounds(drawer, screenWd - width, top, width, barHt - top + contentHt);
      drawer.TranslateTo(width, 0);

      UpdateChildren(type);
    }

    private void UpdateChildren(LayoutType type)
    {
      if (AppBar.IsVisible)
        AppBar.UpdateLayout(type);

      if (LaunchStack.IsVisible)
        LaunchStack.UpdateLayout(type);

      if (PageStack.IsVisible)
        PageStack.UpdateLayout(type);

      if (PathBar.IsVisible)
        PathBar.UpdateLayout(type);

      // The casts assume each form holds content of the type it was shown with: DXContent for the
      // data form and AnalyzeForm for the analyze form.
      if (dataForm.IsVisible)
        (dataForm.Content as DXContent).UpdateLayout(type);

      if (analyzeForm.IsVisible)
        (analyzeForm.Content as AnalyzeForm).UpdateLayout(type);

      if (RecordForm != null && RecordForm.IsVisible)
        RecordForm.UpdateLayout(type);
    }

  } // end of class
} // end of namespace
