// Stands in for the game's report and analytics server that BanList and InsightsLogger call: serves /list, /report, /game_event and /connect_event on loopback from what it was sent.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace ReportServer
{
    public static class Program
    {
        private static readonly object gate = new object();
        private static readonly List<string> reports = new List<string>();
        private static readonly List<string> events = new List<string>();
        private static readonly HashSet<string> bans = new HashSet<string>();
        private static readonly Dictionary<string, HashSet<string>> reportersOf = new Dictionary<string, HashSet<string>>();
        private static int banAfter;
        private static string logPath;

        // Usage: ReportServer [--port N] [--ban STEAMID]... [--ban-after N] [--log FILE]
        // Environment: REPORT_SERVER_PORT, REPORT_SERVER_BANS (comma-separated), REPORT_SERVER_BAN_AFTER, REPORT_SERVER_LOG.
        public static int Main(string[] args)
        {
            int port = ParseInt(Environment.GetEnvironmentVariable("REPORT_SERVER_PORT"), 3000);
            banAfter = ParseInt(Environment.GetEnvironmentVariable("REPORT_SERVER_BAN_AFTER"), 0);
            logPath = Environment.GetEnvironmentVariable("REPORT_SERVER_LOG");
            AddBans(Environment.GetEnvironmentVariable("REPORT_SERVER_BANS"));
            for (int i = 0; i < args.Length; i++)
            {
                string value = i + 1 < args.Length ? args[i + 1] : null;
                if (args[i] == "--port")
                {
                    port = ParseInt(value, port);
                }
                else if (args[i] == "--ban")
                {
                    AddBans(value);
                }
                else if (args[i] == "--ban-after")
                {
                    banAfter = ParseInt(value, banAfter);
                }
                else if (args[i] == "--log")
                {
                    logPath = value;
                }
                else
                {
                    Console.Error.WriteLine("Unknown argument: " + args[i]);
                    return 2;
                }
                i++;
            }

            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Prefixes.Add("http://localhost:" + port + "/");
            listener.Start();
            Console.WriteLine("Report server listening on http://127.0.0.1:" + port + "/");

            ManualResetEvent stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                stop.Set();
            };
            ThreadPool.QueueUserWorkItem(_ => Serve(listener));
            stop.WaitOne();
            listener.Stop();
            return 0;
        }

        private static void Serve(HttpListener listener)
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (HttpListenerException)
                {
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                try
                {
                    Handle(context);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine(e);
                    Answer(context, 500, "{\"error\":\"internal\"}");
                }
            }
        }

        private static void Handle(HttpListenerContext context)
        {
            string method = context.Request.HttpMethod;
            string path = context.Request.Url.AbsolutePath.TrimEnd('/');
            if (path == "/list" && method == "GET")
            {
                Answer(context, 200, BanListJson());
                return;
            }
            if (method != "POST" || (path != "/report" && path != "/game_event" && path != "/connect_event"))
            {
                Answer(context, 404, "{\"error\":\"not found\"}");
                return;
            }

            string body;
            using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }
            JsonDocument document;
            try
            {
                document = JsonDocument.Parse(body);
            }
            catch (JsonException)
            {
                Answer(context, 400, "{\"error\":\"body is not JSON\"}");
                return;
            }
            using (document)
            {
                if (document.RootElement.ValueKind != JsonValueKind.Object)
                {
                    Answer(context, 400, "{\"error\":\"body is not a JSON object\"}");
                    return;
                }
                if (path == "/report")
                {
                    string reported = Field(document.RootElement, "reportedId");
                    if (string.IsNullOrEmpty(reported))
                    {
                        Answer(context, 400, "{\"error\":\"reportedId is missing\"}");
                        return;
                    }
                    Record(reports, path, body);
                    CountReport(reported, Field(document.RootElement, "reporterId"));
                }
                else
                {
                    Record(events, path, body);
                }
            }
            Answer(context, 200, "{\"ok\":true}");
        }

        private static string Field(JsonElement root, string name)
        {
            JsonElement value;
            return root.TryGetProperty(name, out value) && value.ValueKind == JsonValueKind.String ? value.GetString() : null;
        }

        private static void Record(List<string> into, string path, string body)
        {
            string line = DateTime.UtcNow.ToString("o") + " " + path + " " + body.Replace("\n", " ").Replace("\r", " ");
            lock (gate)
            {
                into.Add(body);
                Console.WriteLine(line);
                if (!string.IsNullOrEmpty(logPath))
                {
                    File.AppendAllText(logPath, line + Environment.NewLine);
                }
            }
        }

        // With --ban-after N, a player reported by N different reporters joins the ban list.
        private static void CountReport(string reported, string reporter)
        {
            if (banAfter <= 0)
            {
                return;
            }
            lock (gate)
            {
                HashSet<string> reporters;
                if (!reportersOf.TryGetValue(reported, out reporters))
                {
                    reporters = new HashSet<string>();
                    reportersOf[reported] = reporters;
                }
                reporters.Add(reporter ?? string.Empty);
                if (reporters.Count >= banAfter && bans.Add(reported))
                {
                    Console.WriteLine("Banned " + reported + " after " + reporters.Count + " reports");
                }
            }
        }

        // BanList strips [ ] and quotes, then splits on commas: a JSON array of id strings.
        private static string BanListJson()
        {
            lock (gate)
            {
                List<string> sorted = new List<string>(bans);
                sorted.Sort(StringComparer.Ordinal);
                return JsonSerializer.Serialize(sorted);
            }
        }

        private static void AddBans(string ids)
        {
            if (string.IsNullOrEmpty(ids))
            {
                return;
            }
            foreach (string id in ids.Split(','))
            {
                string trimmed = id.Trim();
                if (trimmed.Length > 0)
                {
                    bans.Add(trimmed);
                }
            }
        }

        private static int ParseInt(string text, int fallback)
        {
            int value;
            return int.TryParse(text, out value) ? value : fallback;
        }

        private static void Answer(HttpListenerContext context, int status, string json)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(json);
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }
}
