// Plain stand-in for the Google Play Games plugin (a sign-in service is not rebuilt). Sign-in
// answers true for the player named by the PLAY_GAMES_PLAYER setting; scores, achievement progress
// and steps are kept per id, and the two UIs print what is kept.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        public static bool DebugLogEnabled;
        public static readonly PlayGamesPlatform Instance = new PlayGamesPlatform();

        readonly PlayGamesLocalUser user = new PlayGamesLocalUser();
        readonly Dictionary<string, long> scores = new Dictionary<string, long>();
        readonly Dictionary<string, double> progress = new Dictionary<string, double>();
        readonly Dictionary<string, int> steps = new Dictionary<string, int>();

        public static void Activate() { Social.Active = Instance; }

        public ILocalUser localUser { get { return user; } }
        public bool IsAuthenticated() { return user.authenticated; }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            // Only the higher score is kept, whatever the board's order. This differs from Play
            // Games, where a leaderboard can be set so that smaller scores rank first.
            scores[board] = Math.Max(score, scores.TryGetValue(board, out long best) ? best : long.MinValue);
            Debug.Log("Google Play: score " + score + " reported to " + board);
            callback(true);
        }

        public void ReportProgress(string achievementID, double value, Action<bool> callback)
        {
            progress[achievementID] = value;
            Debug.Log("Google Play: achievement " + achievementID + " progress " + value);
            callback(true);
        }

        public void IncrementAchievement(string achievementID, int count, Action<bool> callback)
        {
            steps[achievementID] = (steps.TryGetValue(achievementID, out int s) ? s : 0) + count;
            Debug.Log("Google Play: achievement " + achievementID + " steps " + steps[achievementID]);
            callback(true);
        }

        public void ShowLeaderboardUI()
        {
            Debug.Log("Google Play leaderboards: " + string.Join(", ", scores.Select(p => p.Key + " " + p.Value)));
        }

        public void ShowAchievementsUI()
        {
            Debug.Log("Google Play achievements: " + string.Join(", ", progress.Select(p => p.Key + " " + p.Value)
                .Concat(steps.Select(p => p.Key + " steps " + p.Value))));
        }
    }

    public class PlayGamesLocalUser : ILocalUser
    {
        public bool authenticated { get; private set; }
        public string userName { get; private set; }

        /// <summary>
        /// Sign-in always succeeds at once in this stub, unlike Play Games, where it goes through
        /// Google's services and can fail or be cancelled.
        /// </summary>
        public void Authenticate(Action<bool> callback)
        {
            userName = Environment.GetEnvironmentVariable("PLAY_GAMES_PLAYER") ?? "Player One";
            authenticated = true;
            callback(true);
        }
    }
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
    public class Invitation { }
}
