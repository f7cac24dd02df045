using UnityEngine;

/// <summary>
/// Signs the player in to the platform's social service and keeps the distance leaderboard.
/// </summary>
public static class SocialManager
{
    const string Leaderboard = "distance";

    public static void Initialize()
    {
        Social.localUser.Authenticate(success => Debug.Log("Signed in: " + success));
    }

    public static void ReportScore(int score)
    {
        Social.ReportScore(score, Leaderboard, success => Debug.Log("Score " + score + " reported: " + success));
    }

    public static void ShowLeaderboard()
    {
        Social.ShowLeaderboardUI();
    }
}
