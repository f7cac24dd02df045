/*
 * Initializes SocialManager on start and forwards leaderboard requests to it.
 */
using UnityEngine;

public class ServicesManager : MonoBehaviour
{
    void Start()
    {
        SocialManager.Initialize();
    }

    public void ShowLeaderboard()
    {
        SocialManager.ShowLeaderboard();
    }
}
