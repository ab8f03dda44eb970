/*
 * Game process states; members get implicit integer values from zero in declared order.
 */
using UnityEngine;

namespace net.priririx.dotdouble
{
	public enum GameProcess
	{
		Active,
		GameOver,
		Menu,
		VkPanel,
		VkLoginScreen,
		VkFriends,
		VkRateTable,
		Loading,
		Settings,
		Pause,
		Victory,
		Shop,
		VkInviteFriendsForRewarded,
        FinishGame
	}
}
