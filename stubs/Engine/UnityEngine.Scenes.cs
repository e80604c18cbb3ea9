// Stand-in for Unity's scene loading (UnityEngine.SceneManagement), PlayerPrefs (kept in the host's
// prefs file) and the WWW/WWWForm web requests (a real synchronous form POST through HttpClient).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) => Engine.RequestLoad(sceneBuildIndex);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { Engine.RequestLoad(sceneBuildIndex); return new AsyncOperation(); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { Engine.RequestLoad(sceneName); return new AsyncOperation(); }
        /// <summary>
        /// Both unload overloads do nothing here and only return an operation, unlike Unity, which
        /// unloads the scene.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex) => new AsyncOperation();
        public static AsyncOperation UnloadSceneAsync(string sceneName) => new AsyncOperation();
    }
}

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction { }

    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, (char type, string value)> data = new Dictionary<string, (char, string)>();

        public static bool HasKey(string key) => data.ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) =>
            data.TryGetValue(key, out var e) && e.type == 'i' ? int.Parse(e.value, CultureInfo.InvariantCulture) : defaultValue;
        public static void SetInt(string key, int value) { data[key] = ('i', value.ToString(CultureInfo.InvariantCulture)); }
        public static string GetString(string key, string defaultValue = "") =>
            data.TryGetValue(key, out var e) && e.type == 's' ? e.value : defaultValue;
        public static void SetString(string key, string value) { data[key] = ('s', value ?? ""); }
        public static void DeleteAll() => data.Clear();
        public static void Save() => Engine.SavePrefs();
    }

    public sealed class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
    }

    public class WWW : IDisposable
    {
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        public string text { get; } = "";
        public string error { get; }
        public bool isDone => true;

        public WWW(string url) : this(url, null) { }

        /// <summary>
        /// The request blocks the constructor until the reply arrives or the 10 s timeout passes,
        /// so isDone is always true, while Unity's WWW runs in the background and is not done at
        /// once.
        /// </summary>
        public WWW(string url, WWWForm form)
        {
            try
            {
                using HttpResponseMessage r = form == null
                    ? http.GetAsync(url).GetAwaiter().GetResult()
                    : http.PostAsync(url, new FormUrlEncodedContent(form.fields)).GetAwaiter().GetResult();
                text = r.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                if (!r.IsSuccessStatusCode) error = (int)r.StatusCode + " " + r.ReasonPhrase;
            }
            catch (Exception e)
            {
                text = "";
                error = e.Message;
            }
        }

        public void Dispose() { }
    }
}
