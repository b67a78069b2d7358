// Stand-in for UnityEngine.Social and UnityEngine.SocialPlatforms (Unity engine), written from the calls src/ makes.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface IAchievement
    {
        string id { get; set; }
        double percentCompleted { get; set; }
        bool completed { get; }
    }
}

namespace UnityEngine
{
    // A sign-in stand-in: a local player that Authenticate signs in, and achievements kept in memory; the achievements and
    // leaderboard screens log a line and take the game's focus for a frame.
    public static partial class Social
    {
        static readonly LocalPlayer player = new LocalPlayer();
        static readonly Dictionary<string, Achievement> achievements = new Dictionary<string, Achievement>();

        static Social() { EngineHost.OnReset += Clear; }

        static void Clear()
        {
            player.signedIn = false;
            achievements.Clear();
        }

        public static ILocalUser localUser => player;

        public static void LoadAchievements(Action<IAchievement[]> callback)
        {
            var list = new List<IAchievement>();
            if (player.signedIn)
                foreach (var a in achievements.Values) list.Add(new Achievement { id = a.id, percentCompleted = a.percentCompleted });
            callback?.Invoke(list.ToArray());
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (!player.signedIn || string.IsNullOrEmpty(achievementID))
            {
                callback?.Invoke(false);
                return;
            }
            if (!achievements.TryGetValue(achievementID, out var a)) achievements[achievementID] = a = new Achievement { id = achievementID };
            a.percentCompleted = Math.Max(a.percentCompleted, progress);
            callback?.Invoke(true);
        }

        // The game services' screens open over the game: a log line, and the focus taken and given back.
        public static void ShowAchievementsUI() { Debug.Log("Social: achievements shown"); EngineHost.OpenSystemScreen(); }

        public static void ShowLeaderboardUI() { Debug.Log("Social: leaderboard shown"); EngineHost.OpenSystemScreen(); }

        sealed partial class LocalPlayer : ILocalUser
        {
            internal bool signedIn;
            public string userName => "Local Player";
            public string id => "local";
            public bool authenticated => signedIn;

            public void Authenticate(Action<bool> callback)
            {
                signedIn = true;
                callback?.Invoke(true);
            }
        }

        sealed partial class Achievement : IAchievement
        {
            public string id { get; set; }
            public double percentCompleted { get; set; }
            public bool completed => percentCompleted >= 100.0;
        }
    }
}
