// Stand-in for the Google Play Games sign-in and its services: a local player who is always
// signed in; it keeps the best score reported per board and the progress per achievement (for
// as long as the program runs) and prints them when the leaderboard or achievements window is
// asked for.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        public static readonly Dictionary<string, long> Scores = new Dictionary<string, long>();
        public static readonly Dictionary<string, double> Progress = new Dictionary<string, double>();

        public static void Activate()
        {
            if (!(Social.Active is PlayGamesPlatform)) Social.Active = new PlayGamesPlatform();
        }

        public ILocalUser localUser => this;
        public string id => "local_player";
        public bool authenticated { get; private set; }

        /// <summary>
        /// Always signs in at once and calls back with true, whereas the real sign-in can fail or
        /// be cancelled and answers later.
        /// </summary>
        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            Debug.Log("Play Games: signed in as the local player");
            callback(true);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            Scores[board] = Scores.TryGetValue(board, out var best) ? Math.Max(best, score) : score;
            Debug.Log("Play Games: score " + score + " reported to " + board);
            callback(true);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Progress[achievementID] = Progress.TryGetValue(achievementID, out var kept) ? Math.Max(kept, progress) : progress;
            callback(true);
        }

        public void LoadAchievements(Action<IAchievement[]> callback) =>
            callback(Progress.Select(p => (IAchievement)new Achievement(p.Key, p.Value)).ToArray());

        /// <summary>
        /// Always hands back an empty array, whereas the real service loads the game's achievement
        /// descriptions.
        /// </summary>
        public void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback) =>
            callback(new IAchievementDescription[0]);

        public void ShowAchievementsUI()
        {
            Debug.Log("Play Games: achievements");
            foreach (var p in Progress) Debug.Log("  " + p.Key + ": " + p.Value + "%");
        }

        public void ShowLeaderboardUI()
        {
            Debug.Log("Play Games: leaderboards");
            foreach (var s in Scores) Debug.Log("  " + s.Key + ": " + s.Value);
        }

        class Achievement : IAchievement
        {
            public Achievement(string id, double percent) { this.id = id; percentCompleted = percent; }

            public string id { get; }
            public double percentCompleted { get; }
        }
    }
}
