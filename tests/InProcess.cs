using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

using Stubs;

namespace jalraDex.Tests
{
    /// <summary>
    /// The program inside the test process, started once through its launcher activity as the host
    /// starts it, on a data folder of its own and a thread of its own (its main thread), to which
    /// tests hand their work. Tests that use it share one collection, so they run one at a time.
    /// </summary>
    public static class InProcess
    {
        public const string Collection = "in process";

        static readonly BlockingCollection<Action> work = new BlockingCollection<Action>();
        static readonly Lazy<string> root = new Lazy<string>(Start);

        /// <summary>The folder holding the program's data and outbox folders.</summary>
        public static string Root => root.Value;

        static string Start()
        {
            string folder = Directory.CreateTempSubdirectory("jalradex-").FullName;
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Environment.SetEnvironmentVariable("JALRADEX_DATA", Path.Combine(folder, "data"));
            Environment.SetEnvironmentVariable("JALRADEX_OUTBOX", Path.Combine(folder, "outbox"));
            Environment.SetEnvironmentVariable("JALRADEX_MAIL_HOST", $"http://127.0.0.1:{port}/");

            var ready = new ManualResetEventSlim();
            var thread = new Thread(() =>
            {
                Console.SetIn(new StringReader(""));
                // The host finds the launcher among the loaded assemblies
                _ = typeof(SplashActivity).Assembly;
                Android.App.AndroidHost.Run(new string[0]);
                ready.Set();
                foreach (var action in work.GetConsumingEnumerable())
                    action();
            }) { IsBackground = true };
            thread.Start();
            ready.Wait();
            return folder;
        }

        /// <summary>Runs the work on the program's main thread, lets a task it returns finish there, and lets the program settle.</summary>
        public static T Run<T>(Func<T> func)
        {
            _ = Root;
            T result = default;
            Exception error = null;
            using var done = new ManualResetEventSlim();
            work.Add(() =>
            {
                try
                {
                    result = func();
                    // Async work goes on in this thread's loop, so the loop runs until it is done
                    if (result is System.Threading.Tasks.Task task)
                        while (!task.IsCompleted)
                            Headless.PumpUntilIdle();
                    Headless.PumpUntilIdle();
                }
                catch (Exception e)
                {
                    error = e;
                }
                done.Set();
            });
            done.Wait();
            if (error != null)
                throw new Exception("on the program's main thread", error);
            return result;
        }

        /// <summary>Signs out whoever the shared program has signed in, so the launch page shows.</summary>
        public static void SignOut() => Run(() =>
        {
            if (Shell.CurrentUser != null)
            {
                Shell.Instance.HideDrawer();
                LaunchStack.TransitionFromMain();
            }
            return 0;
        });

        /// <summary>Signs out, then a new account signs up and in under this email.</summary>
        public static void NewUser(string email)
        {
            SignOut();
            Touch(AppRun.SignUp.Select(command => command.Replace("coach@example.com", email)).ToArray());
        }

        /// <summary>Touch-screen commands; returns what they printed.</summary>
        public static string Touch(params string[] commands) => Run(() =>
        {
            var output = new StringWriter();
            foreach (var command in commands)
            {
                TouchScreen.Execute(command, output);
                Headless.PumpUntilIdle();
            }
            return output.ToString();
        });
    }
}
