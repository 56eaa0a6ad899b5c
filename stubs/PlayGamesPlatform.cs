// Stand-in for the leaderboard and sign-in service: shows a leaderboard, keeping the last one shown.
using UnityEngine;

namespace GooglePlayGames;

public class PlayGamesPlatform
{
    public static readonly PlayGamesPlatform Instance = new PlayGamesPlatform();
    public string lastLeaderboardId;

    public void ShowLeaderboardUI(string leaderboardId)
    {
        lastLeaderboardId = leaderboardId;
        Debug.Log("Play Games: leaderboard " + leaderboardId);
    }
}
