using TorvoVik.UI.Container;
using TorvoVik.UI.Form;
using Xamarin.Forms;

namespace jalraDex
{
  /// <summary>
  /// Base for the pages of the launch stack (welcome, create account, sign in). While started,
  /// the page hears the changes of its form controls through OnControlChanged.
  /// </summary>
  public class LaunchPage : DXContent
  {
    /// <summary>
    /// Shown in the app bar while the page is on top of the launch stack; null keeps the
    /// current title.
    /// </summary>
    public string Title { get; set; }

    bool started;

    public LaunchPage()
    {
      Padding = 0;
    }

    /// <summary>
    /// Starts listening to form control changes. Repeated calls listen once.
    /// </summary>
    public void Start()
    {
      if (!started)
      {
        started = true;
        MessagingCenter.Subscribe<DXFormControl>(this, "FormControl.Changed", OnControlChanged);
      }
    }

    /// <summary>
    /// Stops listening, e.g. when the page leaves the stack or the user is signed in.
    /// </summary>
    public void Stop()
    {
      if (started)
      {
        started = false;
        MessagingCenter.Unsubscribe<DXFormControl>(this, "FormControl.Changed");
      }
    }

    protected virtual void OnControlChanged(DXFormControl control) { }
  }
}
