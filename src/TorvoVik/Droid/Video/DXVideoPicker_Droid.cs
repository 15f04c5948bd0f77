/*
 * Android video picker that opens a system chooser for any video content. It returns a task that
 * finishes when MainActivity completes the TaskCompletionSource stored on the activity.
 */
using System.Threading.Tasks;
using Android.Content;

using Plugin.CurrentActivity;

using jalraDex.Droid;
using TorvoVik.Utils;
using TorvoVik.Video;

namespace TorvoVik.Droid.Video
{
  public class DXVideoPicker_Droid : DXVideoPicker
  {
    public Task<string> GetVideoFileAsync()
    {
      Intent intent = new Intent();
      intent.SetType("video/*");
      intent.SetAction(Intent.ActionGetContent);

      // MainActivity has to complete PickImageCompletion when the chooser returns; request code
      // PickImageCode identifies the result.
      MainActivity activity = (MainActivity) CrossCurrentActivity.Current.Activity;
      activity.StartActivityForResult(Intent.CreateChooser(intent, DXString.Get("video.local")), MainActivity.PickImageCode);
      // Each call replaces the stored completion source, so only the newest request's task can
      // receive the result.
      activity.PickImageCompletion = new TaskCompletionSource<string>();

      return activity.PickImageCompletion.Task;
    }
  }
}
