/*
 * Drives the VK panel, which shows either the logged-in user's details or a login panel and sets
 * up two group buttons with their labels. SetVkPanelsValues rebuilds all of this from
 * VkController's current state; it runs on enable and on every login or logout event. The avatar
 * and group-join events update single parts instead. For a group the player has not joined, the
 * button opens a confirmation popup whose Yes calls JoinVkGroup, and the resulting
 * OnJoinGroupComplete turns that button into a link to the group.
 */
using UnityEngine;
using UnityEngine.UI;
using net.priririx.Lang;

namespace net.priririx.dotdouble
{
    public class GUIVkPanel : MonoBehaviour
    {
        /// <summary>
        /// Group ids compared against OnJoinGroupComplete's argument and passed to JoinVkGroup;
        /// each one selects one of the two group buttons.
        /// </summary>
        private const long VK_OUR_GAME_ID = 104124284L;
        private const long VK_GAME_ID = 78616012L;

        [SerializeField] GameObject vkUserInfoPanel;

        [SerializeField] GameObject vkLoginPanel;
        [SerializeField] Text  firstNameLabel;
        [SerializeField] Text  secondNameLabel;
        [SerializeField] Image avatarSprite;
        [SerializeField] Color32 activeButtonColor;
        [SerializeField] Color32 notActiveButtonColor;

        [SerializeField] Button groupVkOurGameButton;
        [SerializeField] Button groupVkGameButton;

        [SerializeField] Text groupOurVkGameButtonLabel;
        [SerializeField] Text groupVkGameButtonLabel;

        /// <summary>
        /// Shared confirmation popup; each time it opens, its Yes and No buttons are rewired.
        /// </summary>
        [SerializeField] GUIPopupWindow popupWindow;
        [SerializeField] GameObject vkInviteFriendsPanel;
        #region MonoBehaviour Functions

        /// <summary>
        /// The refresh at the end covers changes made while the panel was disabled, since the
        /// handlers are detached then.
        /// </summary>
        void OnEnable()
        {
            VkController.Instance.OnLoginGame           += LoggedInHandler;
            VkController.Instance.OnLogoutGame          += LoggedOutHandler;
            VkController.Instance.OnAvatarDownloadComplete += AvatarDownloadHandler;
            VkController.Instance.OnJoinGroupComplete += VkController_OnJoinGroupComplete;

            SetVkPanelsValues();
        }

        void OnDisable()
        {
            // Unsubscribing is skipped when VkController reports IsNull, so Instance is not
            // reached then.
            if (!VkController.IsNull)
            {
                VkController.Instance.OnLoginGame           -= LoggedInHandler;
                VkController.Instance.OnLogoutGame          -= LoggedOutHandler;
                VkController.Instance.OnAvatarDownloadComplete -= AvatarDownloadHandler;
                VkController.Instance.OnJoinGroupComplete -= VkController_OnJoinGroupComplete;
            }
        }
        #endregion

        #region Class Function

        /// <summary>
        /// Login and logout both trigger a full rebuild; the bool argument is not used.
        /// </summary>
        private void LoggedInHandler(bool flag)
        {
            SetVkPanelsValues();
        }

        private void LoggedOutHandler(bool flag)
        {
            SetVkPanelsValues();
        }

        private void VkController_OnJoinGroupComplete(long groupId)
        {
            // Ids other than the two constants are ignored. A completed join turns the matching
            // button into a link and relabels it Move without a full rebuild.
            if(groupId == VK_OUR_GAME_ID)
            {                
                groupVkOurGameButton.onClick.RemoveAllListeners();
                groupVkOurGameButton.onClick.AddListener(VkController.Instance.OnOpenOurGroupVkClick);
                groupOurVkGameButtonLabel.text = LanguageManager.Instance.GetText("SettingsScreen", "Move");

            }
            else if(groupId == VK_GAME_ID)
            {
                groupVkGameButton.onClick.RemoveAllListeners();
                groupVkGameButton.onClick.AddListener(VkController.Instance.OnOpenVkGameClick);
                groupVkGameButtonLabel.text = LanguageManager.Instance.GetText("SettingsScreen", "Move");
            }
        }

        /// <summary>
        /// Applies an avatar that arrives after the panel was built.
        /// </summary>
        private void AvatarDownloadHandler(Sprite userAvatar)
        {
            avatarSprite.sprite = userAvatar;
        }

        /// <summary>
        /// Every branch clears each group button's runtime listeners before adding one, so repeated
        /// calls never stack handlers.
        /// </summary>
        private void SetVkPanelsValues()
        {
            // When logged in, the user info and invite-friends panels are shown, the login panel
            // is hidden, and each group button is set up by membership. When logged out, both
            // buttons link straight to their groups and are labelled Move.
            if (VkController.Instance.IsLogged)
            {
                vkUserInfoPanel.SetActive(true);
                vkLoginPanel.SetActive(false);

                if (VkController.Instance.CurrentVkProfile.IsMemberOurGameGroup)
                {
                    groupVkOurGameButton.onClick.RemoveAllListeners();
                    groupVkOurGameButton.onClick.AddListener(VkController.Instance.OnOpenOurGroupVkClick);
                    groupOurVkGameButtonLabel.text = LanguageManager.Instance.GetText("SettingsScreen", "Move");
                }
                else
                {
                    groupVkOurGameButton.onClick.RemoveAllListeners();
                    // This listener only opens and fills the popup; the join happens only if Yes
                    // is then pressed.
                    groupVkOurGameButton.onClick.AddListener(() =>
                    {
                        popupWindow.gameObject.SetActive(true);
                        popupWindow.YesButton.onClick.RemoveAllListeners();
                        // Yes joins the group and closes the popup; the button itself changes
                        // later, when OnJoinGroupComplete reports this id.
                        popupWindow.YesButton.onClick.AddListener(() =>
                        {
                            VkController.Instance.JoinVkGroup(VK_OUR_GAME_ID, VK_OUR_GAME_ID);
                            popupWindow.gameObject.SetActive(false);
                        });
                        popupWindow.NoButton.onClick.RemoveAllListeners();
                        popupWindow.NoButton.onClick.AddListener(() =>
                        {
                            popupWindow.gameObject.SetActive(false);
                        });
                        // The message comes from the MessageVkGameGroup entry, with
                        // Environment.NewLine as its format argument; both group popups use this
                        // same entry.
                        popupWindow.MessageLabel.text = LanguageManager.Instance.Format("SettingsScreen", "MessageVkGameGroup", System.Environment.NewLine);
                    });
                    // Join marks the not-yet-member state; the label becomes Move after a join or
                    // a rebuild.
                    groupOurVkGameButtonLabel.text = LanguageManager.Instance.GetText("SettingsScreen", "Join");
                }

                // Same logic as above for the second group, keyed on IsMemberVkGameGroup and
                // VK_GAME_ID.
                if (VkController.Instance.CurrentVkProfile.IsMemberVkGameGroup)
                {
                    groupVkGameButton.onClick.RemoveAllListeners();
                    groupVkGameButton.onClick.AddListener(VkController.Instance.OnOpenVkGameClick);
                    groupVkGameButtonLabel.text = LanguageManager.Instance.GetText("SettingsScreen", "Move");
                }
                else
                {
                    groupVkGameButton.onClick.RemoveAllListeners();
                    groupVkGameButton.onClick.AddListener(() =>
                    {
                        popupWindow.gameObject.SetActive(true);
                        popupWindow.YesButton.onClick.RemoveAllListeners();
                        popupWindow.YesButton.onClick.AddListener(() =>
                        {
                            VkController.Instance.JoinVkGroup(VK_GAME_ID, VK_GAME_ID);
                            popupWindow.gameObject.SetActive(false);
                        });
                        popupWindow.NoButton.onClick.RemoveAllListeners();
                        popupWindow.NoButton.onClick.AddListener(() =>
                        {
                            popupWindow.gameObject.SetActive(false);
                        });
                        popupWindow.MessageLabel.text = LanguageManager.Instance.Format("SettingsScreen", "MessageVkGameGroup", System.Environment.NewLine);
                    });
                    groupVkGameButtonLabel.text = LanguageManager.Instance.GetText("SettingsScreen", "Join");
                }
                vkInviteFriendsPanel.SetActive(true);
            }
            else
            {
                groupVkOurGameButton.onClick.RemoveAllListeners();
                groupVkOurGameButton.onClick.AddListener(VkController.Instance.OnOpenOurGroupVkClick);
                groupOurVkGameButtonLabel.text = LanguageManager.Instance.GetText("SettingsScreen", "Move");
                groupVkGameButton.onClick.RemoveAllListeners();
                groupVkGameButton.onClick.AddListener(VkController.Instance.OnOpenVkGameClick);
                groupVkGameButtonLabel.text = LanguageManager.Instance.GetText("SettingsScreen", "Move");

                vkUserInfoPanel.SetActive(false);
                vkLoginPanel.SetActive(true);
                vkInviteFriendsPanel.SetActive(false);
            }

            // Tested through the panel's own active state, so the profile is read only after the
            // logged-in branch has switched the panel on.
            if (vkUserInfoPanel.activeSelf)
            {
                firstNameLabel.text = VkController.Instance.CurrentVkProfile.FirstName.ToUpper();
                secondNameLabel.text = VkController.Instance.CurrentVkProfile.LastName.ToUpper();


                // A missing avatar leaves the previous sprite in place; AvatarDownloadHandler
                // fills it when OnAvatarDownloadComplete is raised.
                if (VkController.Instance.CurrentVkProfile.Avatar != null)
                {
                    avatarSprite.sprite = VkController.Instance.CurrentVkProfile.Avatar;
                }
            }
        }

        public void ClickToVkFriendsButton()
        {            
            GameResourcesManager.Instance.ChangeGameProcess(GameProcess.VkFriends);
        }
        
        #endregion
    }
}
