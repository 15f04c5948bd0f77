// Stand-in for the SendGrid mail service: an HTTP listener on 127.0.0.1 that takes the v3 send call
// (POST /v3/mail/send) and writes each mail, attachments included, into the outbox folder.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Stubs
{
    public static class MailService
    {
        static HttpListener listener;
        static int count;
        static readonly object gate = new object();

        /// <summary>Starts listening on the prefix, e.g. "http://127.0.0.1:8025/".</summary>
        public static void Start(string prefix)
        {
            if (listener != null)
            {
                return;
            }

            listener = new HttpListener();
            listener.Prefixes.Add(prefix.EndsWith("/") ? prefix : prefix + "/");
            listener.Start();
            Task.Run(() => Loop(listener));
        }

        public static void Stop()
        {
            var current = listener;
            listener = null;
            current?.Close();
        }

        static async Task Loop(HttpListener current)
        {
            while (current.IsListening)
            {
                HttpListenerContext context;

                try
                {
                    context = await current.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }

                _ = Task.Run(() => Handle(context));
            }
        }

        static void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            var response = context.Response;
            var status = 202;
            var answer = "";

            try
            {
                if (request.HttpMethod != "POST" || request.Url.AbsolutePath.TrimEnd('/') != "/v3/mail/send")
                {
                    status = 404;
                    answer = "{\"errors\":[{\"message\":\"not found\"}]}";
                }
                else if (string.IsNullOrEmpty(request.Headers["Authorization"]))
                {
                    // Only the presence of an Authorization header is checked, not its key, so any
                    // value is accepted, while SendGrid rejects a wrong key.
                    status = 401;
                    answer = "{\"errors\":[{\"message\":\"authorization required\"}]}";
                }
                else
                {
                    string body;

                    using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                    {
                        body = reader.ReadToEnd();
                    }

                    Write(JObject.Parse(body));
                }
            }
            catch (Exception e)
            {
                status = 400;
                answer = new JObject { ["errors"] = new JArray(new JObject { ["message"] = e.Message }) }.ToString();
            }

            response.StatusCode = status;
            var bytes = Encoding.UTF8.GetBytes(answer);
            response.ContentType = "application/json";
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }

        static void Write(JObject mail)
        {
            // Only the first personalization is kept, and templates are not rendered: their id and
            // data are written as they came, whereas SendGrid sends one mail per personalization
            // with the template filled in.
            var personalization = mail["personalizations"]?.FirstOrDefault() as JObject;

            if (personalization == null || mail["from"]?["email"] == null)
            {
                throw new InvalidDataException("from and personalizations are required");
            }

            var to = personalization["to"]?.Select(t => (string)t["email"]).ToArray() ?? new string[0];
            var text = mail["content"]?.FirstOrDefault(c => (string)c["type"] == "text/plain")?["value"];

            var outbox = new JObject
            {
                ["from"] = mail["from"]["email"],
                ["from_name"] = mail["from"]["name"],
                ["to"] = string.Join(", ", to),
                ["to_name"] = personalization["to"]?.FirstOrDefault()?["name"],
                ["subject"] = personalization["subject"] ?? mail["subject"],
                ["text"] = text,
                ["template_id"] = mail["template_id"],
                ["template_data"] = personalization["dynamic_template_data"]
            };

            lock (gate)
            {
                var folder = Host.Outbox;
                var stem = Path.Combine(folder, DateTime.Now.ToString("yyyyMMdd-HHmmss-fff") + "-" + (++count));

                while (File.Exists(stem + ".json"))
                {
                    stem = Path.Combine(folder, DateTime.Now.ToString("yyyyMMdd-HHmmss-fff") + "-" + (++count));
                }

                var names = new JArray();

                foreach (var attachment in mail["attachments"] ?? new JArray())
                {
                    var name = Path.GetFileName((string)attachment["filename"]);
                    File.WriteAllBytes(stem + "-" + name, Convert.FromBase64String((string)attachment["content"]));
                    names.Add(name);
                }

                outbox["attachments"] = names;
                File.WriteAllText(stem + ".json", outbox.ToString());
            }
        }
    }
}
