/*
 * Fills one friend row from a VkProfile with upper-cased names, an avatar, and either the friend's
 * MaxLevel or an invite button. A missing avatar is polled in Update once per second until it
 * appears or the attempts run out. Polling restarts on enable if the row was filled but still has
 * no avatar. Invite opens the popup passed in through SetGUIPopupWindowInstance, and its Yes sends
 * the invite through the given VkController.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using net.priririx.dotdouble.WWWRequest;
using net.priririx.Lang;

namespace net.priririx.dotdouble
{
    public class GUIVkUserValue : MonoBehaviour
    {
        [SerializeField] private Text positionLabel;
        [SerializeField] private Text firstNameLabel;
        [SerializeField] private Text secondNameLabel;
        [SerializeField] private Image avatarSprite;
        [SerializeField] private Button inviteButton;
        [SerializeField] private Text bestScoreLabel;

        /// <summary>
        /// Set through SetGUIPopupWindowInstance; ShowPopupInviteFriend uses it without a null
        /// check, so it must be set before the invite button is pressed.
        /// </summary>
        private GUIPopupWindow popupWindow;

        private VkProfile vkProfile;
        private VkController vkController;

        private bool isNeedCheckAvatar = false;
        private bool isCheckLevelValue = false;

        private float timeIsNeedCheckAvatar = 0f;
        private float timeIsNeedCheckBestScore = 0f;

        private float attempsIsNeedCheckAvatar = 0;
        private float attempsIsNeedCheckBestScore = 0;

        #region MonoBehaviour Functions

        /// <summary>
        /// Each frame adds its time to the timer; once a second has built up, one check is made.
        /// Failed checks raise the attempt count, and polling stops once the count passes 5, so a
        /// missing avatar is checked six times, about six seconds, before polling gives up.
        /// </summary>
        void Update()
        {
            if(isNeedCheckAvatar)
            {
                timeIsNeedCheckAvatar += Time.deltaTime;

                if(timeIsNeedCheckAvatar >= 1f)
                {
                    if(vkProfile.Avatar != null)
                    {
                        avatarSprite.sprite = vkProfile.Avatar;
                        isNeedCheckAvatar = false;
                    }
                    else
                    {
                        attempsIsNeedCheckAvatar += 1;

                        if(attempsIsNeedCheckAvatar > 5)
                        {
                            isNeedCheckAvatar = false;
                            attempsIsNeedCheckAvatar = 0;
                        }                       
                    }
                    // Reset after every check, whether or not it succeeded, so the next check
                    // waits a full second again.
                    timeIsNeedCheckAvatar = 0;
                }
            }
        }

        void OnEnable()
        {
            // Restarts polling with fresh counters for a row filled earlier whose avatar is still
            // missing; before SetFriendValues runs, vkProfile is null and nothing happens.
            if(vkProfile != null && vkProfile.Avatar == null)
            {
                timeIsNeedCheckAvatar           = 0f;
                attempsIsNeedCheckAvatar        = 0;

                isNeedCheckAvatar               = true;
            }
        }
        private void OnDisable()
        {
        }

        #endregion

        #region Class Function

        public void SetFriendValues(VkProfile vkFr, bool isInGame, VkController vkCont)
        {
            inviteButton.transform.GetChild(0).GetComponent<Text>().text = LanguageManager.Instance.GetText("FriendsScreen", "Invite");
            vkProfile = vkFr;
            firstNameLabel.text = vkFr.FirstName.ToUpper();
            secondNameLabel.text = vkFr.LastName.ToUpper();
            vkController = vkCont;

            // With no avatar yet, Update takes over and applies it once it appears.
            if (vkFr.Avatar == null)
            {
                isNeedCheckAvatar = true;
            }
            else
            {
                avatarSprite.sprite = vkProfile.Avatar;
            }

            // A friend already in the game shows their MaxLevel and the invite button is hidden.
            // Anyone else gets the invite button, whose listener opens the confirmation popup with
            // their upper-cased names.
            if(isInGame)
            {
                bestScoreLabel.gameObject.SetActive(true);
                inviteButton.gameObject.SetActive(false);
                bestScoreLabel.text = vkProfile.MaxLevel.ToString();
            }
            else
            {
                bestScoreLabel.gameObject.SetActive(false);
                inviteButton.gameObject.SetActive(true);
                inviteButton.onClick.AddListener(() => { ShowPopupInviteFriend(vkFr.FirstName.ToUpper(), vkFr.LastName.ToUpper()); });
            }
        }

        public void SetGUIPopupWindowInstance(GUIPopupWindow pWindow)
        {
            this.popupWindow = pWindow;
        }

        private void ShowPopupInviteFriend(string firstName, string secondName)
        {
            this.popupWindow.gameObject.SetActive(true);
            this.popupWindow.MessageLabel.text = LanguageManager.Instance.Format("FriendsScreen", "InviteMessagePopup", firstName, secondName);
            // The shared popup's listeners are cleared before rewiring, so handlers left by other
            // rows do not fire.
            this.popupWindow.NoButton.onClick.RemoveAllListeners();
            this.popupWindow.NoButton.onClick.AddListener(() =>
            {
                this.popupWindow.gameObject.SetActive(false);
            });

            this.popupWindow.YesButton.onClick.RemoveAllListeners();
            this.popupWindow.YesButton.onClick.AddListener(() =>
            {
                this.popupWindow.gameObject.SetActive(false);
                OnClickInviteButton();
            });
        }

        private void OnClickInviteButton()
        {
            // The button itself is passed along with the id; here it is disabled and relabelled
            // Inviting straight after the call.
            vkController.InviteFriends(vkProfile.VkId, inviteButton);
            inviteButton.interactable = false;
            inviteButton.transform.GetChild(0).GetComponent<Text>().text = LanguageManager.Instance.GetText("FriendsScreen", "Inviting");
        }

        IEnumerator CheckFriendAvatar()
        {
            int count = 0;

            while(vkProfile.Avatar == null && count < 5)
            {
                count++;
                yield return new WaitForSeconds(1);
            }

            if(vkProfile.Avatar != null)
            {
                avatarSprite.sprite = vkProfile.Avatar;
            }
        }

        #endregion
    }
}
