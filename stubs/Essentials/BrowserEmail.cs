// Stand-in for Xamarin.Essentials Browser and Email: print what they were asked to open or send; with
// JALRADEX_NO_MAIL_APP=1 the phone has no mail app.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum BrowserLaunchMode
    {
        SystemPreferred = 0,
        External = 1
    }

    public static class Browser
    {
        /// <summary>
        /// The launch mode is ignored and nothing opens; Xamarin.Essentials opens the browser.
        /// </summary>
        public static Task OpenAsync(Uri uri, BrowserLaunchMode launchMode)
        {
            Console.WriteLine($"browser: {uri}");
            return Task.CompletedTask;
        }
    }

    /// <summary>
    /// This message carries only recipients, unlike the Essentials class, which also has a subject
    /// and body.
    /// </summary>
    public class EmailMessage
    {
        public List<string> To { get; set; } = new List<string>();
    }

    public static class Email
    {
        public static Task ComposeAsync(EmailMessage message)
        {
            if (Environment.GetEnvironmentVariable("JALRADEX_NO_MAIL_APP") == "1")
            {
                throw new FeatureNotSupportedException("No mail app is set up on this phone.");
            }
            Console.WriteLine($"mail app: compose to {string.Join(", ", message.To ?? new List<string>())}");
            return Task.CompletedTask;
        }
    }

    public class FeatureNotSupportedException : NotSupportedException
    {
        public FeatureNotSupportedException(string message) : base(message)
        {
        }
    }
}
