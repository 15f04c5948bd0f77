using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using TorvoVik.Data;
using TorvoVik.UI;
using TorvoVik.UI.Alert;
using TorvoVik.UI.Container;
using TorvoVik.UI.Control;
using TorvoVik.Utils;
using Xamarin.Forms;

namespace jalraDex
{
  /// <summary>
  /// Stack of the launch pages shown before sign-in (welcome, create account, sign in); the last
  /// page is the one shown. Its static methods move the app between launch and the main pages.
  /// </summary>
  public class LaunchStack : DXContent
  {
    readonly List<LaunchPage> pages;

    static bool signingOut;

    LaunchPage CurrentPage => pages.Count == 0 ? null : pages[pages.Count - 1];

    /// <summary>
    /// Built by the shell's constructor, so it must not touch Shell.Instance.
    /// </summary>
    public LaunchStack()
    {
      BackgroundColor = DXStyle.Dark1;
      Padding = 0;
      pages = new List<LaunchPage>();
    }

    #region Static Methods

    /// <summary>
    /// First screen of the app. A user who signed in before and did not sign out ("launch.user")
    /// goes straight to the main pages, back where they were ("launch.path"); anyone else gets
    /// the welcome page.
    /// </summary>
    public static async void Launch()
    {
      Shell shell = Shell.Instance;
      string userId = DXPreferences.Get("launch.user", (string)null);
      User user = null;

      if (!string.IsNullOrEmpty(userId))
      {
        try
        {
          user = await User.Read(userId);

          if (user != null)
          {
            await user.Login();
          }
          else
          {
            // The account is gone: forget it.
            User.Logout();
          }
        }
        catch (Exception)
        {
          user = null;
        }
      }

      if (user != null)
      {
        await TransitionToMain(user);
      }
      else
      {
        shell.LaunchStack.ShowStart();
        shell.ShowLaunch();
        DXSpinner.Instance.Stop();
      }
    }

    /// <summary>
    /// Leaves the launch pages for the organizations page of the signed-in user, and on to the
    /// season home page saved in "launch.path" when it still exists.
    /// </summary>
    public static async Task TransitionToMain(User user)
    {
      Shell.CurrentUser = user;

      Shell shell = Shell.Instance;
      shell.HideLaunch();
      shell.LaunchStack.Clear();
      shell.AppBar.HasToolBar = true;

      PageStack pageStack = shell.PageStack;
      pageStack.Clear();

      Organization.SetScope(null);
      pageStack.Push(new OrganizationPage(user), DXString.Get("organization.plural"), false);

      try
      {
        await PushLaunchPath(user);
      }
      catch (Exception)
      {
        // A path that cannot be followed leaves the user on the pages pushed so far.
      }

      shell.ShowPageStack(true);
      DXSpinner.Instance.Stop();
    }

    /// <summary>
    /// The path reads "organization id|team id|season id", as saved by the season home page.
    /// </summary>
    static async Task PushLaunchPath(User user)
    {
      string path = DXPreferences.Get("launch.path", (string)null);
      string[] ids = path?.Split('|');

      if (ids == null || ids.Length != 3)
        return;

      Organization org = user.Organizations?.Find(o => o != null && o.UniqueId == ids[0]);
      Team team = org?.GetTeam(ids[1]);
      Season season = team?.GetSeason(ids[2]);

      if (season == null)
        return;

      PageStack pageStack = Shell.Instance.PageStack;

      Organization.SetScope(org);
      pageStack.Push(new TeamPage(org), org.Name, false);
      pageStack.Push(new SeasonPage(team), team.Name, false);

      // As when its card is tapped: the season is read before its home page opens, and offline
      // without a roster the seasons page stays on top.
      await season.Populate();

      if (DXData.HasConnection() || season.Players.Count > 0)
      {
        pageStack.Push(new HomePage(season), season.Name, false);
      }
    }

    /// <summary>
    /// Sign Out: signs out of the account and returns to the welcome page.
    /// </summary>
    public static void TransitionFromMain()
    {
      if (signingOut)
        return;

      signingOut = true;
      DXSpinner.Instance.Start(true);
      DXAuth.Logout(OnLogoutCompleted);
    }

    /// <summary>
    /// Only the first answer to a sign-out counts.
    /// </summary>
    static void OnLogoutCompleted(DXAuth.AuthResult result)
    {
      if (!signingOut)
        return;

      signingOut = false;
      DXSpinner.Instance.Stop();

      if (result != DXAuth.AuthResult.Success)
      {
        DXAlert.ShowError("account.logout", "account.logout.err");
        return;
      }

      Shell shell = Shell.Instance;
      shell.HideAll();
      shell.PageStack.Clear();

      Organization.SetScope(null);
      User.Logout();

      shell.LaunchStack.ShowStart();
      shell.ShowLaunch();
    }

    /// <summary>
    /// The data sync after sign-in took too long: the signed-in state is given up. Retry
    /// launches again, which goes on to the main pages if the sign-in has completed meanwhile.
    /// </summary>
    public static void HandleTimeout()
    {
      DXSpinner.Instance.Stop();

      string title = DXString.Get("login.err");
      string msg = DXString.Get("login.err.sync");
      DXAlert.ShowRawPositiveCancel(title, msg, "login.retry", Launch);
    }

    #endregion

    #region Instance Methods

    /// <summary>
    /// Empties the stack and shows the welcome page.
    /// </summary>
    void ShowStart()
    {
      Clear();
      Push(new LaunchStart());
    }

    public void Push(LaunchPage page)
    {
      pages.Add(page);
      Show(page, false);
    }

    /// <summary>
    /// Back: removes the top page and shows the one below; the welcome page is never popped.
    /// </summary>
    public void Pop(bool animated)
    {
      if (pages.Count <= 1)
        return;

      LaunchPage page = CurrentPage;
      pages.Remove(page);
      page.Stop();

      Show(CurrentPage, animated);
    }

    void Clear()
    {
      foreach (LaunchPage page in pages)
      {
        page.Stop();
      }
      pages.Clear();
      Content = null;
    }

    /// <summary>
    /// The app bar shows the page title, no tool bar, and a back button above the welcome page.
    /// </summary>
    void Show(LaunchPage page, bool animated)
    {
      Content = page;

      AppBar bar = Shell.Instance.AppBar;
      bar.HasToolBar = false;
      bar.HasBackButton = pages.Count > 1;
      bar.Subtitle = null;
      if (page.Title != null)
      {
        bar.Title = page.Title;
      }
      bar.IsVisible = true;

      if (IsVisible)
      {
        LayoutType type = DXDevice.GetLayoutType(false);
        bar.UpdateLayout(type);
        page.UpdateLayout(type);
      }

      if (animated)
      {
        page.Opacity = 0.5;
        page.FadeTo(1, 250);
      }
    }

    public override void UpdateLayout(LayoutType type)
    {
      CurrentPage?.UpdateLayout(type);
    }

    #endregion
  }
}
