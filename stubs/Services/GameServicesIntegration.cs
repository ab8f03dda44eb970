// Stand-in for Google Play Games and Game Center, which can't be reached here: the leaderboard is
// only named.
using UnityEngine;

namespace net.priririx.dotdouble
{
    public class GameServicesIntegration : Singleton<GameServicesIntegration>
    {
        public void ShowRating()
        {
            Debug.Log("Leaderboard shown: " + GameServiceIds.GoogleLeaderboardBestScores);
        }
    }
}
