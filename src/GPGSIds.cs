/*
 * String constants naming one leaderboard or achievement per level and difficulty mode.
 */
using UnityEngine;

public static class GPGSIds {
    public const string leaderboard_level_01_normal = "LEADERBOARD_LEVEL_01_NORMAL_ID";
    public const string achievement_level_1_heroic = "ACHIEVEMENT_LEVEL_1_HEROIC_ID";
    public const string leaderboard_level_01_heroic = "LEADERBOARD_LEVEL_01_HEROIC_ID";
}
