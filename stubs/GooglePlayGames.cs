// Stand-in for the Google Play Games plug-in (a sign-in and leaderboard service): Activate makes
// it the Social platform; sign-in gives a local player and fails when the network is off; scores
// are kept in memory, each player's best per board.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public enum DataSource { ReadCacheOrNetwork, ReadNetworkOnly }
}

namespace GooglePlayGames
{
    public class PlayGamesScore : IScore
    {
        public long value { get; set; }
        public string formattedValue { get { return "" + value; } }
        public string userID { get; set; }
        public string leaderboardID { get; set; }
    }

    public class PlayGamesLocalUser : ILocalUser
    {
        public static string displayName = "LocalPlayer";
        public bool authenticated { get; set; }
        public string id { get { return authenticated ? "local-" + displayName : "0"; } }
        public string userName { get { return authenticated ? displayName : ""; } }
        public void Authenticate(Action<bool> callback)
        {
            // In this stub sign-in succeeds whenever the device has any network, with no account
            // or dialog, unlike Play Games sign-in.
            authenticated = Application.internetReachability != NetworkReachability.NotReachable;
            callback(authenticated);
        }
    }

    public class PlayGamesLeaderboard : ILeaderboard
    {
        string[] filter;
        public string id { get; set; }
        public IScore[] scores { get; private set; }
        public void SetUserFilter(string[] userIDs) { filter = userIDs; }
        public void LoadScores(Action<bool> callback)
        {
            scores = PlayGamesPlatform.best.Values.Where(s => s.leaderboardID == id && (filter == null || filter.Contains(s.userID)))
                .OrderByDescending(s => s.value).ToArray();
            callback(true);
        }
    }

    public class PlayGamesPlatform : ISocialPlatform
    {
        public static bool DebugLogEnabled;
        public static PlayGamesPlatform Instance = new PlayGamesPlatform();
        internal static Dictionary<string, PlayGamesScore> best = new Dictionary<string, PlayGamesScore>();
        PlayGamesLocalUser user = new PlayGamesLocalUser();

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser { get { return user; } }

        public string GetUserDisplayName() { return user.userName; }

        /// <summary>
        /// Scores stay only in this process, keeping each player's best per board; Play Games
        /// stores them on its servers.
        /// </summary>
        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!user.authenticated) { callback(false); return; }
            string key = board + "/" + user.id;
            PlayGamesScore old;
            if (!best.TryGetValue(key, out old) || old.value < score)
                best[key] = new PlayGamesScore { value = score, userID = user.id, leaderboardID = board };
            callback(true);
        }

        public ILeaderboard CreateLeaderboard() { return new PlayGamesLeaderboard(); }

        /// <summary>
        /// Prints the board as text instead of opening the Play Games leaderboard screen.
        /// </summary>
        public void ShowLeaderboardUI(string board)
        {
            PlayGamesLeaderboard l = new PlayGamesLeaderboard { id = board };
            l.LoadScores(ok => { });
            Engine.print("leaderboard " + board + ": " + (l.scores.Length == 0 ? "no scores"
                : string.Join(", ", l.scores.Select(s => s.userID + " " + s.value))));
        }
    }
}
