/*
 * On each enable, rebuilds the friends list from VkController: the old rows are destroyed, then
 * one clone of the row prefab is made per profile under friendsParent, app friends first, then the
 * rest. Each row gets the shared popup and its profile.
 */
using System.Collections.Generic;
using UnityEngine;
using net.priririx.dotdouble.WWWRequest;

namespace net.priririx.dotdouble
{
    /// <summary>
    /// The VK friends panel: friends in the game with their level first, then the others with an
    /// invite button.
    /// </summary>
    public class GUIFriends : MonoBehaviour
    {
        [SerializeField] private GUIVkUserValue friendPrefab;
        [SerializeField] private Transform friendsParent;
        [SerializeField] private GUIPopupWindow popupWindow;

        void OnEnable()
        {
            // Without this, every re-enable would append a second copy of the list.
            for (int i = friendsParent.childCount - 1; i >= 0; i--)
            {
                Destroy(friendsParent.GetChild(i).gameObject);
            }
            AddFriends(VkController.Instance.AppFriends, true);
            AddFriends(VkController.Instance.Friends, false);
        }

        private void AddFriends(List<VkProfile> friends, bool isInGame)
        {
            foreach (VkProfile friend in friends)
            {
                // Instantiate parents the clone straight under friendsParent.
                GUIVkUserValue row = Instantiate(friendPrefab, friendsParent);
                row.SetGUIPopupWindowInstance(popupWindow);
                row.SetFriendValues(friend, isInGame, VkController.Instance);
            }
        }
    }
}
