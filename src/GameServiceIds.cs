/*
 * Compile-time string identifiers for the leaderboards, achievements and package name used with
 * game services.
 */
namespace net.priririx.dotdouble{

	public static class GameServiceIds
	{
        public const string GoogleLeaderboardBestScores = "GOOGLE_LEADERBOARD_BEST_SCORES_ID";
        public const string GooglePackageName = "net.priririx.dotdouble";
        public const string AppleLeaderboardBestScores = "dotdouble_best_scores";

        /// <summary>
        /// Being const, each value is copied into every calling assembly at compile time.
        /// </summary>
        public const string achievement_500 = "GOOGLE_ACHIEVEMENT_500_ID";
        public const string achievement_50 = "GOOGLE_ACHIEVEMENT_50_ID";
        public const string achievement_1200 = "GOOGLE_ACHIEVEMENT_1200_ID";
        public const string achievement_100 = "GOOGLE_ACHIEVEMENT_100_ID";
        /// <summary>
        /// Same string as GoogleLeaderboardBestScores, so both constants name one leaderboard id.
        /// </summary>
        public const string leaderboard_1200_double_hit_best_scores = "GOOGLE_LEADERBOARD_BEST_SCORES_ID";
        public const string achievement_10 = "GOOGLE_ACHIEVEMENT_10_ID";
    }
}
