// Stand-in for Unity's social API (UnityEngine.Social, UnityEngine.SocialPlatforms): the active
// platform, its local user, scores and leaderboards. Play Games is the platform the scripts use.
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface IScore
    {
        long value { get; }
        string formattedValue { get; }
        string userID { get; }
        string leaderboardID { get; }
    }

    public interface ILeaderboard
    {
        string id { get; set; }
        IScore[] scores { get; }
        void SetUserFilter(string[] userIDs);
        void LoadScores(Action<bool> callback);
    }

    public interface ILocalUser
    {
        bool authenticated { get; }
        string id { get; }
        string userName { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
    }
}

namespace UnityEngine
{
    using UnityEngine.SocialPlatforms;

    public static class Social
    {
        /// <summary>Before a platform is activated, nobody is signed in and sign-in fails.</summary>
        class NoUser : ILocalUser
        {
            public bool authenticated { get { return false; } }
            public string id { get { return "0"; } }
            public string userName { get { return ""; } }
            public void Authenticate(Action<bool> callback) { callback(false); }
        }

        static ILocalUser noUser = new NoUser();
        public static ISocialPlatform Active;
        public static ILocalUser localUser { get { return Active == null ? noUser : Active.localUser; } }
        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (Active == null) callback(false);
            else Active.ReportScore(score, board, callback);
        }
    }
}
