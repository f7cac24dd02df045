// Stand-in for the Unity engine's social platform (sign-in and leaderboards): the local user signs in
// at once, reported scores are kept in memory and the leaderboard UI prints them.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public class LocalUser
    {
        public bool authenticated { get; private set; }

        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            callback(true);
        }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        static readonly Dictionary<string, List<long>> boards = new Dictionary<string, List<long>>();
        public static LocalUser localUser { get; private set; } = new LocalUser();

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (localUser.authenticated)
            {
                if (!boards.ContainsKey(board)) boards[board] = new List<long>();
                boards[board].Add(score);
            }
            callback(localUser.authenticated);
        }

        public static void ShowLeaderboardUI()
        {
            foreach (var board in boards)
                Debug.Log("Leaderboard " + board.Key + ": " + string.Join(", ", board.Value.OrderByDescending(s => s)));
        }

        internal static void Reset()
        {
            boards.Clear();
            localUser = new LocalUser();
        }
    }
}
