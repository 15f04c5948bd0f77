/*
 * Runs the built program as a separate dotnet process with touch commands on standard input and
 * returns its standard output followed by its standard error. Each instance gets its own temporary
 * root, holding the data folder and outbox handed to the program through environment variables.
 * Every Run starts a fresh process over the same root, so data saved by one Run is there for the
 * next. Dispose removes the root. NewSeason is SignUp followed by further steps, so it must run on
 * an empty root.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace jalraDex.Tests
{
    /// <summary>
    /// Runs the program as its README starts it, on a data folder and outbox of its own, with
    /// touch-screen commands on standard input; returns what it printed.
    /// </summary>
    public sealed class AppRun : IDisposable
    {
        /// <summary>
        /// Created once, when the instance is constructed; each instance gets a new folder whose
        /// name starts with "jalradex-", and Data and Outbox are only paths inside it.
        /// </summary>
        public string Root { get; } = Directory.CreateTempSubdirectory("jalradex-").FullName;
        public string Data => Path.Combine(Root, "data");
        public string Outbox => Path.Combine(Root, "outbox");

        /// <summary>A new user creates an account and signs in: the organizations page shows.</summary>
        public static readonly string[] SignUp =
        {
            "tap CREATE NEW ACCOUNT", "type Email coach@example.com", "type Password Secret123!", "type \"Password again\" Secret123!",
            "type \"First name\" Pat", "type \"Last name\" Lee", "tap CREATE ACCOUNT", "tap OK",
            "type Password Secret123!", "tap SIGN IN", "wait 1"
        };

        /// <summary>After SignUp: an organization, a team and a season (the free trial starts); Season Home shows.</summary>
        public static readonly string[] NewSeason = SignUp.Concat(new[]
        {
            "tap Add New Organization", "pick Type Club", "type Name Riverside Club", "type Abbreviation RSC", "tap SAVE", "wait 1",
            "tap Riverside Club", "wait 1", "tap Add New Team", "pick Gender Girl's", "pick Level 16U", "pick Sport Volleyball",
            "type Name Riverside 16s", "tap SAVE", "wait 1", "tap Riverside 16s", "wait 1",
            "tap Add New Season", "tap OK", "type Name Fall 2026", "tap SAVE", "wait 1", "tap Fall 2026", "wait 1"
        }).ToArray();

        /// <summary>
        /// Takes the build configuration from the test's own output path: with a base directory of
        /// .../bin/Debug/net10.0/, the framework folder's parent gives "Debug". It then climbs
        /// until a folder holds jalraDex.slnx, so the tests must run inside the solution tree.
        /// </summary>
        static string Program()
        {
            // Trimming the trailing separator makes dir the framework folder itself, so its Parent
            // is the configuration folder.
            var dir = new DirectoryInfo(Path.TrimEndingDirectorySeparator(AppContext.BaseDirectory));
            string config = dir.Parent.Name;
            while (!File.Exists(Path.Combine(dir.FullName, "jalraDex.slnx")))
                dir = dir.Parent;
            return Path.Combine(dir.FullName, "src", "jalraDex", "Droid", "bin", config, "net10.0", "jalraDex.Droid.dll");
        }

        /// <summary>
        /// Port 0 lets the operating system pick an unused loopback port, which is read back and
        /// then released; nothing listens on it once the listener stops.
        /// </summary>
        static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// A "quit" command is appended after the given commands.
        /// </summary>
        public string Run(params string[] commands)
        {
            var start = new ProcessStartInfo("dotnet", $"\"{Program()}\"")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            start.Environment["JALRADEX_DATA"] = Data;
            start.Environment["JALRADEX_OUTBOX"] = Outbox;
            start.Environment["JALRADEX_MAIL_HOST"] = $"http://127.0.0.1:{FreePort()}/";
            // Removed so a value in the test runner's environment does not reach the program.
            start.Environment.Remove("JALRADEX_STORAGE_URL");

            using var process = Process.Start(start);
            // Both streams are read before input is written, so the child cannot block on a full
            // output pipe while the test is still writing or waiting.
            var error = process.StandardError.ReadToEndAsync();
            var output = process.StandardOutput.ReadToEndAsync();
            foreach (var command in commands.Append("quit"))
                process.StandardInput.WriteLine(command);
            // Closing standard input marks the end of the commands.
            process.StandardInput.Close();
            // Waits at most 180000 ms (three minutes), then kills the whole process tree.
            if (!process.WaitForExit(180000))
                process.Kill(true);
            // The two streams are appended, not interleaved, so stderr text always comes after all
            // of stdout.
            return output.Result + error.Result;
        }

        /// <summary>The mails in the outbox, oldest first.</summary>
        public string[] Mails() =>
            Directory.Exists(Outbox) ? Directory.GetFiles(Outbox, "*.json").OrderBy(f => f).Select(File.ReadAllText).ToArray() : new string[0];

        /// <summary>
        /// Deletes recursively, so the data folder and outbox go with the root.
        /// </summary>
        public void Dispose() => Directory.Delete(Root, true);
    }
}
