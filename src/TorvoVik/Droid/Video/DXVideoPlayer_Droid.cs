using Android.Content;
using Android.Media;
using Android.Net;
using Android.Views;
using Android.Widget;
using System;
using System.ComponentModel;
using System.IO;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using RelativeLayout = Android.Widget.RelativeLayout;
using Uri = Android.Net.Uri;

using TorvoVik.Utils;
using TorvoVik.Video;
using TorvoVik.Video.Source;

namespace TorvoVik.Droid.Video
{
  /// <summary>
  /// Hosts an Android VideoView inside a RelativeLayout and relays play, pause, stop and state
  /// between it and the Forms element.
  /// </summary>
  public class DXVideoPlayer_Droid : ViewRenderer<DXVideoPlayer,RelativeLayout>
  {
    VideoView view;
    MediaController controller;
    MediaPlayer player;
    bool isPrepared;

    public DXVideoPlayer_Droid(Context context) : base(context)
    {
    }

    protected override void OnElementChanged(ElementChangedEventArgs<DXVideoPlayer> args)
    {
      base.OnElementChanged(args);

      // seems to mean we haven't been initialized yet
      DXVideoPlayer control = args.NewElement;
      if (control != null)
      {
        // The native view is built once; a later element reuses it and only reapplies controls and
        // source.
        if (Control == null)
        {
          view = new VideoView(Context);

          RelativeLayout layout = new RelativeLayout(Context);
          layout.AddView(view);

          RelativeLayout.LayoutParams parms = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.MatchParent, RelativeLayout.LayoutParams.MatchParent);
          parms.AddRule(LayoutRules.CenterInParent);
          view.LayoutParameters = parms;

          // Prepared supplies the MediaPlayer that SetSpeed and SetMuted need, so those run only
          // after preparation.
          view.Prepared += OnPrepared;
          view.Completion += OnCompletion;

          SetNativeControl(layout);
        }

        SetShowControls();
        SetSource();

        control.Updated += OnUpdated;
        control.Played += OnPlayed;
        control.Paused += OnPaused;
        control.Stopped += OnStopped;
      }

      // Detaches from the previous element so it no longer drives this renderer.
      control = args.OldElement;
      if (control != null)
      {
        control.Updated -= OnUpdated;
        control.Played -= OnPlayed;
        control.Paused -= OnPaused;
        control.Stopped -= OnStopped;
      }
    }

    // Listen for updates everytime control's properties change.
    protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs args)
    {
      base.OnElementPropertyChanged(sender, args);

      // Update player if either the video source, playing status, position or controls status has changed.
      if (args.PropertyName == DXVideoPlayer.SourceProperty.PropertyName)
        SetSource();
      else if (args.PropertyName == DXVideoPlayer.ShowControlsProperty.PropertyName)
        SetShowControls();
      else if (args.PropertyName == DXVideoPlayer.PositionProperty.PropertyName)
        SetPosition();
      else if (args.PropertyName == DXVideoPlayer.SpeedProperty.PropertyName)
        SetSpeed();
      else if (args.PropertyName == DXVideoPlayer.MutedProperty.PropertyName)
        SetMuted();
    }

    // Cleanup existing handlers
    protected override void Dispose(bool disposing)
    {
      if ((Control != null) && (view != null))
      {
        view.Prepared -= OnPrepared;
        view.Completion -= OnCompletion;
      }

      if (Element != null)
      {
        Element.Updated -= OnUpdated;
        Element.Played -= OnPlayed;
        Element.Paused -= OnPaused;
        Element.Stopped -= OnStopped;
      }

      base.Dispose(disposing);
    }

    /// <summary>
    /// Resets isPrepared so OnUpdated reports NotReady until the new source prepares.
    /// </summary>
    void SetSource()
    {
      // Indicate that new source has been loaded and not prepared.
      isPrepared = false;

      bool success = false;
      if (Element.Source is DXVideoSourceUri urlSource)
      {
        string source = urlSource.Uri;
        if (!String.IsNullOrWhiteSpace(source))
        {
          view.SetVideoURI(Uri.Parse(source));
          success = true;
        }
      }
      else if (Element.Source is DXVideoSourceFile fileSource)
      {
        string source = fileSource.File;
        if (!String.IsNullOrWhiteSpace(source))
        {
          view.SetVideoPath(source);
          success = true;
        }
      }
      else if (Element.Source is DXVideoSourceResource resourceSource)
      {
        string packageName = Context.PackageName;
        string path = resourceSource.Path;
        if (!String.IsNullOrWhiteSpace(path))
        {
          // Extract name of resource file without extension and lower-case.
          string source = Path.GetFileNameWithoutExtension(path).ToLowerInvariant();

          string uri = "android.resource://" + packageName + "/raw/" + source;
          view.SetVideoURI(Uri.Parse(uri));
          success = true;
        }
      }

      // Start playback right away if requested.
      if (success && Element.AutoPlay)
          view.Start();
    }

    /// <summary>
    /// A fresh MediaController is made each time controls are shown; hiding detaches it from the
    /// view first.
    /// </summary>
    void SetShowControls()
    {
      if (Element.ShowControls)
      {
        controller = new MediaController(Context);
        controller.SetMediaPlayer(view);
        view.SetMediaController(controller);
      }
      else
      {
        view.SetMediaController(null);

        if (controller != null)
        {
          controller.SetMediaPlayer(null);
          controller = null;
        }
      }
    }

    void SetPosition()
    {
      // Ignores differences under one second so position values echoed back from playback don't
      // cause constant seeking.
      if (Math.Abs(view.CurrentPosition - Element.Position.TotalMilliseconds) > 1000)
          view.SeekTo((int) Element.Position.TotalMilliseconds);
    }

    void SetSpeed()
    {
      // Requires the player captured in OnPrepared; before that, OnPrepared applies the speed.
      if (player == null)
        return;

      PlaybackParams theParams = new PlaybackParams();
      theParams.SetSpeed(Element.Speed);
      player.PlaybackParams = theParams;
    }

    /// <summary>
    /// Silences the player while Muted, else restores full volume; before preparation,
    /// OnPrepared applies it.
    /// </summary>
    void SetMuted()
    { player?.SetVolume(Element.Muted ? 0 : 1, Element.Muted ? 0 : 1); }

    void OnPrepared(object sender, EventArgs args)
    {
      isPrepared = true;

      // Update the total duration
      ((DXVideoController) Element).Duration = TimeSpan.FromMilliseconds(view.Duration);

      player = sender as MediaPlayer;

      // Speed and Muted set before preparation take effect now.
      if (Element.IsSet(DXVideoPlayer.SpeedProperty))
        SetSpeed();
      SetMuted();
    }

    // Called every property changes to control.
    void OnUpdated(object sender, EventArgs args)
    {
      // Playing state is NotReady as long as new source has been loaded and not prepared.
      DXVideoStatus state = DXVideoStatus.NotReady;

      if (isPrepared)
        state = view.IsPlaying ? DXVideoStatus.Playing : DXVideoStatus.Paused;

      ((DXVideoController) Element).Status = state;

      // Update "current position" property from player only.
      // Use "SetValueFromRenderer" instead of "SetValue" so it doesn't fire an "OnPropertyChanged" event back.
      TimeSpan position = TimeSpan.FromMilliseconds(view.CurrentPosition);
      ((IElementController) Element).SetValueFromRenderer(DXVideoPlayer.PositionProperty, position);
    }

    // Respond to play control requests from essentials control.
    void OnPlayed(object sender, EventArgs args)
    { view.Start(); }

    void OnPaused(object sender, EventArgs args)
    { view.Pause(); }

    void OnStopped(object sender, EventArgs args)
    { view.StopPlayback(); }

    // Called when the view's native end event handler is called.
    public void OnCompletion(object sender, EventArgs args)
    { Element.OnEnded(); }
  }
}
