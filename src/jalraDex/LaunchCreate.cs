/*
 * Builds the create-account page of the launch stack and the form that holds its fields. Start,
 * called at the end of the constructor, routes every form change to OnControlChanged. There the
 * password match is checked again, and Create is enabled only when every control is valid. Tapping
 * Create checks the connection, keeps the pending User and asks DXAuth for the account.
 * OnCreateCompleted saves that user with the returned id on success, and only shows the spinner
 * result and alerts for the answer the user is still waiting on. After the success alert, Sign In
 * replaces this page with the email filled in.
 */
using TorvoVik.Data;
using TorvoVik.UI;
using TorvoVik.UI.Alert;
using TorvoVik.UI.Container;
using TorvoVik.UI.Control;
using TorvoVik.UI.Control.Button;
using TorvoVik.UI.Form;
using TorvoVik.UI.Form.Control;
using TorvoVik.UI.Layout;
using TorvoVik.Utils;

using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace jalraDex
{
  /// <summary>
  /// Create-account page: makes the sign-in account, which sends the verification mail, then
  /// saves the user's document, and goes on to Sign In with the new email filled in.
  /// </summary>
  public class LaunchCreate : LaunchPage
  {
    readonly DXGridLayout outerLayout;
    readonly DXStackLayout innerLayout;
    readonly LaunchCreateForm form;
    readonly DXIcon titleIcon;
    readonly DXLabel titleLbl;
    readonly DXButton createBtn;

    // Set while a create request is out; DXAuth can answer twice (timeout, then the result)
    bool creating;
    /// <summary>
    /// Taken and set to null by the first successful answer, so a repeated success finds null and
    /// does not save the document twice.
    /// </summary>
    User pending;

    public LaunchCreate()
    {
      BackgroundColor = DXStyle.Dark1;
      Padding = 0;

      // The grid has no columns until UpdateLayout asks the layout overrides for them; the content
      // sits in the middle one of the three.
      outerLayout = new DXGridLayout()
      {
        Padding = 0,
        RowSpacing = 0,
        ColumnSpacing = 0
      };

      innerLayout = new DXStackLayout
      {
        Orientation = StackOrientation.Vertical,
        Padding = new Thickness(0, 20),
        Horizontal = LayoutOptions.CenterAndExpand,
        Vertical = LayoutOptions.CenterAndExpand
      };

      DXStackLayout hLayout = new DXStackLayout
      {
        Orientation = StackOrientation.Horizontal,
        Spacing = 15.0,
        Horizontal = LayoutOptions.Center
      };

      titleIcon = new DXIcon
      {
        Resource = "account_circle",
        IconColor = DXStyle.Light4,
        Margin = new Thickness(0, 3.0, 0, 0),
        Horizontal = LayoutOptions.Center,
        Vertical = LayoutOptions.Center
      };
      hLayout.Add(titleIcon);

      titleLbl = new DXLabel
      {
        Resource = "create.title",
        TextColor = DXStyle.Light4,
        FontResource = DXLabel.FontType.Roboto,
        Horizontal = LayoutOptions.Center,
        Vertical = LayoutOptions.Center
      };
      hLayout.Add(titleLbl);

      innerLayout.Add(hLayout);

      form = new LaunchCreateForm
      {
        Horizontal = LayoutOptions.FillAndExpand,
        Vertical = LayoutOptions.Start
      };
      innerLayout.Add(form);

      innerLayout.Add(CreateLegal());

      // Starts disabled; OnControlChanged enables it once the whole form is valid.
      createBtn = new DXButton
      {
        Resource = "create.title",
        Type = DXButton.ButtonType.Positive,
        ButtonWd = 230.0,
        ButtonHt = 48.0,
        Horizontal = LayoutOptions.Center,
        IsDisabled = true,
        ButtonTapped = OnCreateTapped
      };
      innerLayout.Add(createBtn);

      DXScroll scroll = new DXScroll
      {
        Orientation = ScrollOrientation.Vertical,
        Content = innerLayout
      };

      outerLayout.Add(scroll, 1, 0);
      Content = outerLayout;

      // Without this subscription OnControlChanged never runs, and Create stays disabled.
      Start();
    }

    /// <summary>
    /// "By tapping 'Create Account', you agree to the Terms and Privacy Policy", both links.
    /// </summary>
    View CreateLegal()
    {
      DXStackLayout legal = new DXStackLayout
      {
        Orientation = StackOrientation.Vertical,
        Spacing = 2,
        Horizontal = LayoutOptions.Center
      };

      legal.Add(new DXLabel
      {
        Resource = "create.legal",
        TextColor = DXStyle.Light2,
        FontResource = DXLabel.FontType.Roboto,
        FontSize = 14,
        Horizontal = LayoutOptions.Center
      });

      DXStackLayout links = new DXStackLayout
      {
        Orientation = StackOrientation.Horizontal,
        Spacing = 5,
        Horizontal = LayoutOptions.Center
      };

      links.Add(new DXTextButton
      {
        Resource = "create.terms",
        TextColor = DXStyle.Action,
        Font = DXLabel.FontType.RobotoBold,
        Size = 14,
        ButtonTapped = OnTermsTapped
      });

      links.Add(new DXLabel
      {
        Resource = "create.and",
        TextColor = DXStyle.Light2,
        FontResource = DXLabel.FontType.Roboto,
        FontSize = 14,
        Vertical = LayoutOptions.Center
      });

      links.Add(new DXTextButton
      {
        Resource = "create.privacy",
        TextColor = DXStyle.Action,
        Font = DXLabel.FontType.RobotoBold,
        Size = 14,
        ButtonTapped = OnPrivacyTapped
      });

      legal.Add(links);
      return legal;
    }

    #region Event Methods

    /// <summary>
    /// Create is enabled only while every field is valid and both passwords match.
    /// </summary>
    protected override void OnControlChanged(DXFormControl control)
    {
      // The match is checked first, so password2's forced state is current when IsValid reads it.
      // For example, "abcdefgh" then "abcdefgx" keeps the button disabled.
      form.CheckPasswords(control);
      createBtn.IsDisabled = !form.IsValid();
    }

    void OnCreateTapped()
    {
      // A second tap while a request is out does nothing. So does a tap on an invalid form,
      // whatever state the button is in.
      if (creating || !form.IsValid())
        return;

      if (!DXData.HasConnection())
      {
        DXAlert.ShowNetworkError("net.err.account");
        return;
      }

      // The document that sign-in finds by AuthId, completed once the account exists
      pending = new User
      {
        Username = form.Username,
        FirstName = form.FirstName,
        LastName = form.LastName,
        Newsletter = form.Newsletter,
        Settings = new Settings(),
        Version = User.DataVersion
      };

      // Set before the request, so that whichever answer comes first is treated as the one the
      // user is waiting for.
      creating = true;
      DXSpinner.Instance.Start(true);
      DXAuth.CreateAccount(form.Username, form.Password, OnCreateCompleted);
    }

    /// <summary>
    /// An account made after the timeout was already reported still gets its document, so that
    /// it can sign in.
    /// </summary>
    async void OnCreateCompleted(DXAuth.AuthResult result, string resultStr)
    {
      // True only for the first answer, because creating is cleared straight after. For example, a
      // timeout arrives first and shows its alert; a later success then has waiting false, so the
      // document is saved with no spinner or alert.
      bool waiting = creating;
      creating = false;

      if (result == DXAuth.AuthResult.Success)
      {
        User user = pending;
        pending = null;

        if (user == null)
          return;

        // On success the result string is the new account's id. It is what sign-in later matches
        // the document by.
        user.AuthId = resultStr;

        try
        {
          await user.Create();
        }
        catch (Exception e)
        {
          // A save that fails on a late answer is not shown, because the user has already been
          // told the outcome.
          if (waiting)
          {
            DXSpinner.Instance.Stop();
            DXAlert.ShowError("create.err", "create.err.unknown", e.Message);
          }
          return;
        }

        if (waiting)
        {
          DXSpinner.Instance.Stop();
          // Navigation waits until the alert is dismissed. It passes the username kept on the
          // saved user, not the form's current text.
          DXAlert.ShowOk("create.title", "create.success", () => OnCreateDone(user.Username));
        }
        return;
      }

      // Failures after the first answer are dropped; the spinner and alert have already been
      // handled.
      if (!waiting)
        return;

      DXSpinner.Instance.Stop();

      switch (result)
      {
        case DXAuth.AuthResult.ErrorExists:
          // The result string is passed on as detail for the alert.
          DXAlert.ShowError("create.err", "create.err.exists", resultStr);
          break;

        case DXAuth.AuthResult.ErrorTimeout:
          DXAlert.ShowError("create.err", "create.err.timeout");
          break;

        default:
          DXAlert.ShowError("create.err", "create.err.unknown", resultStr);
          break;
      }
    }

    /// <summary>
    /// The account is made: Sign In replaces this page, with the new email filled in.
    /// </summary>
    void OnCreateDone(string username)
    {
      LaunchStack stack = Shell.Instance.LaunchStack;
      // Popping without animation and then pushing puts Sign In directly above the welcome page.
      // Back from Sign In therefore skips this page. Pop also stops this page listening for form
      // changes.
      stack.Pop(false);
      stack.Push(new LaunchLogin(username) { Title = DXString.Get("login.title") });
    }

    async void OnTermsTapped(object data)
    {
      await Browser.OpenAsync(new Uri("https://www.vendor.example/terms"), BrowserLaunchMode.External);
    }

    async void OnPrivacyTapped(object data)
    {
      await Browser.OpenAsync(new Uri("https://www.vendor.example/privacy"), BrowserLaunchMode.External);
    }
    #endregion

    #region Overridden methods

    public override void UpdateLayout(LayoutType type)
    {
      // The columns are cleared on every pass, so that the columns the shape overrides add do not
      // pile up on top of the old ones.
      outerLayout.Clear();

      // Larger sizes are set again on every pass, so moving away from phone portrait undoes
      // MobilePortrait's smaller values.
      innerLayout.Spacing = 24;

      titleIcon.Size = 36;
      titleLbl.FontSize = 36;

      base.UpdateLayout(type);
      form.UpdateLayout(type);
    }

    protected override void Landscape()
    {
      // Star weights 25/50/25 give the form half the width, for example 500 of 1000.
      outerLayout.AddStarColumn(25);
      outerLayout.AddStarColumn(50);
      outerLayout.AddStarColumn(25);
    }

    protected override void Portrait()
    {
      // With 20/60/20 the middle column gets 600 of 1000.
      outerLayout.AddStarColumn(20);
      outerLayout.AddStarColumn(60);
      outerLayout.AddStarColumn(20);
    }

    protected override void MobileLandscape()
    {
      Portrait();
    }

    protected override void MobilePortrait()
    {
      innerLayout.Spacing = 16;

      titleIcon.Size = 28;
      titleLbl.FontSize = 28;

      // Fixed margins of 5 on each side; the single star column takes all of the remaining width.
      outerLayout.AddFixedColumn(5);
      outerLayout.AddStarColumn();
      outerLayout.AddFixedColumn(5);
    }
    #endregion
  }

  /// <summary>
  /// The account fields: email, password twice and the names are required; the newsletter is
  /// optional.
  /// </summary>
  public class LaunchCreateForm : DXGridLayout
  {
    /// <summary>
    /// Shared by both password fields, so the two fields have the same length rule.
    /// </summary>
    const int PasswordLength = 8;

    readonly List<DXFormControl> controls;
    readonly DXStackLayout innerLayout;
    readonly DXTextField username;
    readonly DXTextField password;
    readonly DXTextField password2;
    readonly DXTextField firstName;
    readonly DXTextField lastName;
    readonly DXCheckboxField newsletter;

    /// <summary>
    /// Names and email are trimmed before use. The password is passed as typed, so its spaces count
    /// toward the length and the match.
    /// </summary>
    public string Username => username.Text?.Trim();
    public string Password => password.Text;
    public string FirstName => firstName.Text?.Trim();
    public string LastName => lastName.Text?.Trim();
    public bool Newsletter => newsletter.Checked;

    public LaunchCreateForm()
    {
      BackgroundColor = DXStyle.Light4;
      RowSpacing = 16;
      ColumnSpacing = 40;

      controls = new List<DXFormControl>();

      innerLayout = new DXStackLayout
      {
        Orientation = StackOrientation.Vertical,
        Spacing = 16
      };

      username = new DXTextField
      {
        Key = "username",
        Title = "create.username",
        MinLength = 3,
        MaxLength = 64,
        Type = FieldType.Email,
        Hint = HintType.Email,
        Help = "create.user"
      };
      Add(innerLayout, username, true);

      password = new DXTextField
      {
        Key = "password",
        Title = "create.password",
        MinLength = PasswordLength,
        MaxLength = 64,
        Type = FieldType.Password,
        Hint = HintType.Password,
        Help = "create.pswd"
      };
      Add(innerLayout, password, true);

      password2 = new DXTextField
      {
        Key = "password2",
        Title = "create.password2",
        MinLength = PasswordLength,
        MaxLength = 64,
        Type = FieldType.Password,
        Hint = HintType.Password,
        Help = "create.pswd2"
      };
      Add(innerLayout, password2, true);

      firstName = new DXTextField
      {
        Key = "first",
        Title = "create.first",
        MinLength = 1,
        MaxLength = 32,
        Type = FieldType.CapitalizeWords,
        Hint = HintType.Required,
        Help = "create.first"
      };
      Add(innerLayout, firstName, true);

      lastName = new DXTextField
      {
        Key = "last",
        Title = "create.last",
        MinLength = 1,
        MaxLength = 32,
        Type = FieldType.CapitalizeWords,
        Hint = HintType.Required,
        Help = "create.last"
      };
      Add(innerLayout, lastName, true);

      newsletter = new DXCheckboxField
      {
        Key = "newsletter",
        Text = "create.newsletter",
        Help = "create.newsletter"
      };
      Add(innerLayout, newsletter, false);

      // The grid's own Add, not the helper above, places the whole field stack in row 0, column 0.
      Add(innerLayout, 0, 0);
    }

    /// <summary>
    /// Every control goes through here so it is initialised before it is shown.
    /// </summary>
    void Add(DXStackLayout list, DXFormControl control, bool required)
    {
      // Every control is marked, reset and initialised here. It also joins controls, the list
      // IsValid walks, so a control added any other way is never checked.
      control.IsRequired = required;
      control.SetState(DXFormControl.ControlState.Normal);
      control.Init();

      controls.Add(control);
      list.Add(control);
    }

    /// <summary>
    /// The second password is invalid until it matches the first.
    /// </summary>
    public void CheckPasswords(DXFormControl changed)
    {
      // Both texts are compared as typed. Two empty fields count as equal, while "secret12"
      // against "secret1" forces password2 invalid.
      password2.ForceInvalid = password.Text != password2.Text;

      // The field being typed in updates its own state
      if (changed != password2 && password2.HasValue())
      {
        password2.UpdateState(false);
      }
    }

    public bool IsValid()
    {
      foreach (DXFormControl control in controls)
      {
        // One invalid control is enough to make the whole form invalid.
        if (!control.IsValid()) return false;
      }
      return true;
    }

    public override void UpdateLayout(LayoutType type)
    {
      // Reset on every pass, so leaving phone portrait brings back the padding of 36.
      Padding = 36;
      base.UpdateLayout(type);
    }

    protected override void MobilePortrait()
    {
      Padding = new Thickness(20, 32);
    }
  }
}
