// Stand-in for the Google Play Games plugin (GooglePlayGames, GooglePlayGames.BasicApi) and Unity's Social
// API (UnityEngine.Social): sign-in with the host's configured Google account and in-memory leaderboards.
using System;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration();
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        internal static PlayGamesClientConfiguration config;
        internal static bool active;
        internal static string userId, userName;
        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

        public static void InitializeInstance(PlayGamesClientConfiguration configuration) => config = configuration;

        public static PlayGamesPlatform Activate()
        {
            config ??= new PlayGamesClientConfiguration();
            active = true;
            return Instance;
        }

        public string GetUserId() => userId ?? "";
        public string GetUserDisplayName() => userName ?? "";

        internal static void Reset()
        {
            config = null;
            active = false;
            userId = userName = null;
            UnityEngine.Social.boards.Clear();
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine
{
    using GooglePlayGames;
    using UnityEngine.SocialPlatforms;

    public static class Social
    {
        internal static readonly Dictionary<string, Dictionary<string, (string name, long score)>> boards = new();

        class LocalUser : ILocalUser
        {
            /// <summary>
            /// No sign-in UI appears. Sign-in succeeds only after Activate and with a configured
            /// Google id, and the callback runs before Authenticate returns.
            /// </summary>
            public void Authenticate(Action<bool> callback)
            {
                bool ok = PlayGamesPlatform.active && !string.IsNullOrEmpty(StandInAccounts.GoogleId);
                if (ok)
                {
                    PlayGamesPlatform.userId = StandInAccounts.GoogleId;
                    PlayGamesPlatform.userName = StandInAccounts.GoogleName ?? "";
                    Console.WriteLine($"[google] signed in {PlayGamesPlatform.userId} {PlayGamesPlatform.userName}");
                }
                else Console.WriteLine("[google] sign-in failed");
                callback?.Invoke(ok);
            }
        }

        public static ILocalUser localUser { get; } = new LocalUser();

        /// <summary>
        /// Scores are kept only in memory, under any board id, and each user keeps their best
        /// score. Nothing is sent anywhere.
        /// </summary>
        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            string user = PlayGamesPlatform.userId;
            if (user == null)
            {
                Console.WriteLine($"[leaderboard] report {board} failed: not signed in");
                callback?.Invoke(false);
                return;
            }
            if (!boards.TryGetValue(board, out var entries)) boards[board] = entries = new();
            long best = entries.TryGetValue(user, out var e) ? Math.Max(e.score, score) : score;
            entries[user] = (PlayGamesPlatform.userName, best);
            Console.WriteLine($"[leaderboard] report {board} {user} {score}");
            callback?.Invoke(true);
        }

        /// <summary>
        /// Prints each board's scores, highest first, instead of opening a UI.
        /// </summary>
        public static void ShowLeaderboardUI()
        {
            if (PlayGamesPlatform.userId == null)
            {
                Console.WriteLine("[leaderboard] not signed in");
                return;
            }
            if (boards.Count == 0) Console.WriteLine("[leaderboard] no scores");
            foreach (var b in boards)
                Console.WriteLine($"[leaderboard] {b.Key}: " + string.Join(", ",
                    b.Value.Values.OrderByDescending(v => v.score).Select(v => $"{v.name} {v.score}")));
        }
    }
}
