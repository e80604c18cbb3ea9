// Stand-in for the Facebook SDK for Unity (Facebook.Unity, Facebook.MiniJSON): init, login with the host's
// configured Facebook user, Graph API GET answered from the configured user and friends, app requests.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace Facebook.MiniJSON
{
    public static class Json
    {
        public static object Deserialize(string json)
        {
            if (json == null) return null;
            try
            {
                using var doc = JsonDocument.Parse(json);
                return Convert(doc.RootElement);
            }
            catch (JsonException) { return null; }
        }

        static object Convert(JsonElement e) => e.ValueKind switch
        {
            JsonValueKind.Object => e.EnumerateObject().ToDictionary(p => p.Name, p => Convert(p.Value)),
            JsonValueKind.Array => e.EnumerateArray().Select(Convert).ToList(),
            JsonValueKind.String => e.GetString(),
            JsonValueKind.Number => e.TryGetInt64(out long l) ? l : (object)e.GetDouble(),
            JsonValueKind.True => true,
            JsonValueKind.False => false,
            _ => null,
        };
    }
}

namespace Facebook.Unity
{
    public enum HttpMethod { GET }

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
        IDictionary<string, object> ResultDictionary { get; }
        string RawResult { get; }
        bool Cancelled { get; }
    }

    public interface IGraphResult : IResult
    {
        Texture2D Texture { get; }
    }

    public interface ILoginResult : IResult { }

    public interface IAppRequestResult : IResult { }

    class Result : IGraphResult, ILoginResult, IAppRequestResult
    {
        public string Error { get; }
        public IDictionary<string, object> ResultDictionary { get; }
        public string RawResult { get; }
        public bool Cancelled { get; }
        public Texture2D Texture { get; }

        public Result(object raw, string error = null, bool cancelled = false, Texture2D texture = null)
        {
            Error = error;
            Cancelled = cancelled;
            Texture = texture;
            RawResult = raw == null ? "" : JsonSerializer.Serialize(raw);
            ResultDictionary = MiniJSON.Json.Deserialize(RawResult) as Dictionary<string, object>;
        }

        public static Result Fail(string error) =>
            new Result(new Dictionary<string, object> { ["error"] = new Dictionary<string, object> { ["message"] = error } }, error);
    }

    // Pictures are downloads: their replies come on the next frame, after the JSON replies sent with them.
    class FacebookStandInRunner : MonoBehaviour
    {
        internal static readonly Queue<Action> pending = new();
        internal static FacebookStandInRunner runner;

        internal static void Later(Action a)
        {
            if (runner == null)
            {
                var go = new GameObject("FacebookStandIn");
                DontDestroyOnLoad(go);
                runner = go.AddComponent<FacebookStandInRunner>();
            }
            pending.Enqueue(a);
        }

        void Update()
        {
            for (int n = pending.Count; n > 0 && pending.Count > 0; n--) pending.Dequeue()();
        }
    }

    public static class FB
    {
        const string Host = "https://graph.facebook.com/";
        static string userId, userName;
        static int requests;

        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn => userId != null;

        /// <summary>
        /// Init finishes at once and calls onInitComplete before it returns, unlike the SDK, which
        /// initializes asynchronously. onHideUnity is never called.
        /// </summary>
        public static void Init(Action onInitComplete = null, Action<bool> onHideUnity = null)
        {
            IsInitialized = true;
            Console.WriteLine("[facebook] initialized");
            onInitComplete?.Invoke();
        }

        public static void ActivateApp() => Console.WriteLine("[facebook] app activated");

        /// <summary>
        /// No login dialog appears. A configured Facebook id logs in and every requested permission
        /// is reported as granted, while an empty id gives a cancelled result. The callback always
        /// runs before the method returns.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            Result r;
            if (!IsInitialized) r = Result.Fail("FB.Init() has not been called");
            else if (!string.IsNullOrEmpty(StandInAccounts.FacebookId))
            {
                userId = StandInAccounts.FacebookId;
                userName = StandInAccounts.FacebookName ?? "";
                Console.WriteLine($"[facebook] logged in {userId} {userName}");
                r = new Result(new Dictionary<string, object>
                {
                    ["user_id"] = userId,
                    ["granted_permissions"] = (permissions ?? Enumerable.Empty<string>()).ToList(),
                    ["access_token"] = "token-" + userId,
                });
            }
            else
            {
                Console.WriteLine("[facebook] login cancelled");
                r = new Result(new Dictionary<string, object> { ["cancelled"] = true }, cancelled: true);
            }
            callback?.Invoke(r);
        }

        static string NameOf(string id) =>
            id == userId ? userName : StandInAccounts.Friends.Where(f => f.Id == id).Select(f => f.Name).FirstOrDefault();

        /// <summary>
        /// The HttpMethod argument is ignored. Only the id and name fields, me/friends and a
        /// picture are answered, all from the configured accounts, and every other query gets an
        /// error result. Replies come synchronously, except pictures, which come on the next frame
        /// as a blank texture of the asked size, 50 by 50 by default.
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null)
        {
            string q = query.StartsWith(Host) ? query.Substring(Host.Length) : query;
            int qm = q.IndexOf('?');
            var args = (qm < 0 ? "" : q.Substring(qm + 1)).Split('&', StringSplitOptions.RemoveEmptyEntries)
                .Select(p => p.Split('=', 2)).ToDictionary(p => p[0], p => p.Length > 1 ? Uri.UnescapeDataString(p[1]) : "");
            var path = (qm < 0 ? q : q.Substring(0, qm)).Split('/', StringSplitOptions.RemoveEmptyEntries);
            string id = path.Length > 0 && path[0] == "me" ? userId : path.FirstOrDefault();
            string name = id == null ? null : NameOf(id);
            Result r;
            if (!IsLoggedIn) r = Result.Fail("An active access token must be used to query information");
            else if (name == null) r = Result.Fail($"Object with ID '{path.FirstOrDefault()}' does not exist");
            else if (path.Length == 1)
            {
                var fields = (args.TryGetValue("fields", out var f) ? f : "id,name").Split(',');
                r = new Result(fields.Where(x => x == "id" || x == "name")
                    .ToDictionary(x => x, x => (object)(x == "id" ? id : name)));
            }
            else if (path.Length == 2 && path[1] == "friends" && id == userId)
                r = new Result(new Dictionary<string, object>
                {
                    ["data"] = StandInAccounts.Friends.Select(x => new Dictionary<string, object> { ["id"] = x.Id, ["name"] = x.Name }).ToList(),
                });
            else if (path[1] == "picture" && path.Length == 2)
            {
                int w = args.TryGetValue("width", out var ws) && int.TryParse(ws, out int a) ? a : 50;
                int h = args.TryGetValue("height", out var hs) && int.TryParse(hs, out int b) ? b : w;
                r = new Result(null, texture: new Texture2D(w, h) { name = "picture " + id });
            }
            else r = Result.Fail("Unsupported get request");
            if (r.Error != null) Console.WriteLine($"[facebook] graph error {query}: {r.Error}");
            if (path.Length == 2 && path[1] == "picture") FacebookStandInRunner.Later(() => callback?.Invoke(r));
            else callback?.Invoke(r);
        }

        /// <summary>
        /// No dialog appears. Filters and data are ignored and the title only goes to the log. With
        /// no recipients given, the request goes to every configured friend.
        /// </summary>
        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null,
            IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "",
            FacebookDelegate<IAppRequestResult> callback = null)
        {
            Result r;
            if (!IsLoggedIn)
            {
                Console.WriteLine("[facebook] app request cancelled");
                r = new Result(new Dictionary<string, object> { ["cancelled"] = true }, cancelled: true);
            }
            else
            {
                var ids = (to ?? StandInAccounts.Friends.Select(x => x.Id)).Except(excludeIds ?? Enumerable.Empty<string>())
                    .Take(maxRecipients ?? int.MaxValue).ToList();
                Console.WriteLine($"[facebook] app request \"{title}\": {message} to {ids.Count} friends");
                r = new Result(new Dictionary<string, object> { ["request"] = (++requests).ToString(), ["to"] = ids });
            }
            callback?.Invoke(r);
        }

        internal static void Reset()
        {
            IsInitialized = false;
            userId = userName = null;
            requests = 0;
            FacebookStandInRunner.pending.Clear();
            FacebookStandInRunner.runner = null;
        }
    }
}
