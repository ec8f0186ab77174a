/*
 * Holds the leaderboard ID string for the total score board.
 */
using UnityEngine;
public static class GPGSIds
{
    public const string leaderboard_total_score_leaderboard = "LEADERBOARD_ID_PLACEHOLDER";
}
