// Stand-in for the game's data server: a small HTTP server on 127.0.0.1 that keeps each player's saved
// line (DBManager.CreateSaveString's comma-separated fields) in memory and answers the forms that
// DBManager, FBManger and HighscoreUI post. Every answer is a JSON string (quoted).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;

namespace GameServer
{
    public class DataServer
    {
        // Fields of the saved line, in CreateSaveString's order.
        const int GoogleId = 0, FacebookId = 1, BestScore = 33, GoogleName = 59;

        readonly HttpListener listener = new HttpListener();
        readonly Dictionary<string, string> lines = new Dictionary<string, string>();
        readonly object sync = new object();

        public string Address { get; private set; }
        public int Port { get; private set; }

        public static DataServer Start(int port = 0)
        {
            for (int attempt = 0; ; attempt++)
            {
                var server = new DataServer();
                try
                {
                    server.Listen(port != 0 ? port : FreePort());
                    return server;
                }
                catch (HttpListenerException) when (port == 0 && attempt < 10)
                {
                    // The free port was taken between the probe and the bind: try another.
                }
            }
        }

        static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        void Listen(int port)
        {
            Port = port;
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Address = "http://127.0.0.1:" + port + "/football/web/v1/players/";
            new Thread(Serve) { IsBackground = true, Name = "DataServer" }.Start();
        }

        public void Stop()
        {
            try { listener.Stop(); listener.Close(); } catch (ObjectDisposedException) { }
        }

        void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); }
                catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException) { return; }
                ThreadPool.QueueUserWorkItem(_ => Handle(ctx));
            }
        }

        void Handle(HttpListenerContext ctx)
        {
            try
            {
                string body;
                using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                    body = reader.ReadToEnd();
                NameValueCollection form = HttpUtility.ParseQueryString(body);
                string name = ctx.Request.Url.AbsolutePath.TrimEnd('/');
                name = name.Substring(name.LastIndexOf('/') + 1);
                string answer;
                lock (sync)
                    answer = Answer(name, form);
                ctx.Response.StatusCode = answer == null ? 404 : 200;
                byte[] bytes = Encoding.UTF8.GetBytes(answer == null ? "not found" : Quote(answer));
                ctx.Response.ContentType = answer == null ? "text/plain" : "application/json";
                ctx.Response.ContentLength64 = bytes.Length;
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("[server] " + e.Message);
                try { ctx.Response.StatusCode = 500; } catch (Exception) { }
            }
            finally
            {
                try { ctx.Response.Close(); } catch (Exception) { }
            }
        }

        string Answer(string name, NameValueCollection form)
        {
            string googleId = form["googleId"] ?? "", data = form["data"] ?? "";
            switch (name)
            {
                case "is-db-exist":
                    return lines.ContainsKey(googleId) ? "1" : "0";
                case "get-data":
                    return lines.TryGetValue(googleId, out string line) ? line : "0";
                case "save-data":
                case "update-data":
                    if (data.Length == 0) return "0";
                    lines[Field(data, GoogleId)] = data;
                    return "1";
                case "get-fb-scores":
                    var ids = new HashSet<string>(data.Split(',').Select(s => s.Trim()).Where(s => s.Length > 0));
                    var friends = lines.Values.Where(l => ids.Contains(Field(l, FacebookId)))
                        .GroupBy(l => Field(l, FacebookId))
                        .Select(g => (id: g.Key, score: g.Max(Score)))
                        .OrderByDescending(f => f.score).ToList();
                    return friends.Count == 0 ? "0" : string.Join(",", friends.Select(f => f.id + "," + f.score));
                case "five-score":
                    var best = lines.Values.OrderByDescending(Score).Take(5)
                        .Select((l, i) => Field(l, GoogleName) + "-" + Score(l) + "-" + (i + 1)).ToList();
                    return best.Count == 0 ? "0" : string.Join(",", best);
                default:
                    return null;
            }
        }

        static string Field(string line, int index)
        {
            string[] fields = line.Split(',');
            return index < fields.Length ? fields[index].Trim() : "";
        }

        static int Score(string line)
        {
            int.TryParse(Field(line, BestScore), out int score);
            return score;
        }

        static string Quote(string s)
        {
            return "\"" + s.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
        }

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 0;
            DataServer server = Start(port);
            Console.WriteLine(server.Address);
            var stop = new ManualResetEventSlim();
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            AppDomain.CurrentDomain.ProcessExit += (s, e) => stop.Set();
            stop.Wait();
            server.Stop();
        }
    }
}
