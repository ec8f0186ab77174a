using UnityEngine;

/// <summary>
/// Reports the total of the best scores of all songs to the total score leaderboard.
/// </summary>
public static class GoogleLeaderBoard
{
    /// <summary>
    /// Signs the player in first when needed; nothing is reported if sign-in fails.
    /// </summary>
    public static void ReportScore()
    {
        if (Social.localUser.authenticated)
        {
            Report();
        }
        else
        {
            Social.localUser.Authenticate((bool success) =>
            {
                if (success)
                    Report();
            });
        }
    }

    static void Report()
    {
        long total = 0;
        foreach (Item item in RemoteFilesData.instance.songList.Values)
            total += CoreData.GetBestScore(item.path);
        Social.ReportScore(total, GPGSIds.leaderboard_total_score_leaderboard, (bool success) => { });
    }
}
