// The program's start: the Android stand-in plays Android's part and starts the launcher activity.
namespace jalraDex.Droid
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            return Android.App.AndroidHost.Run(args);
        }
    }
}
