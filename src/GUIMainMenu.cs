/*
 * Keeps the main menu's sound icon, no-ads button and VK login prompt in step with
 * GameResourcesManager and VkController. On enable it first applies the current values through the
 * same handlers the events use, then subscribes, so the view is correct before any change arrives.
 * On disable it unsubscribes again.
 */
using UnityEngine;
using UnityEngine.UI;
using net.priririx.Lang;
using AppAdvisory.ii;
using net.priririx.dotdouble.WWWRequest;

namespace net.priririx.dotdouble
{
    public class GUIMainMenu : MonoBehaviour
    {
        [SerializeField] private Image noAdsImage;
        [SerializeField] private GameObject vkLogin;
        [SerializeField] private Image soundButtonImage;
        [SerializeField] private Sprite soundOnSprite;
        [SerializeField] private Sprite soundOffSprite;
        [SerializeField] private Button noAdsButton;

        void OnEnable()
        {
            GameResourcesManager_OnChangeSoundState(GameResourcesManager.Instance.IsSoundEnable);
            GameResourcesManager_OnNoAdsChangeState(GameResourcesManager.Instance.IsNoAds);

            LoggedInHandler(VkController.Instance.IsLogged);

			VkController.Instance.OnLoginGame			        += LoggedInHandler;
            GameResourcesManager.Instance.OnNoAdsChangeState    += GameResourcesManager_OnNoAdsChangeState;
            GameResourcesManager.Instance.OnChangeSoundState    += GameResourcesManager_OnChangeSoundState;
        }

        void OnDisable()
        {
            // Unsubscribing is skipped when the manager reports IsNull, so Instance is not reached
            // then.
            if (!GameResourcesManager.IsNull)
            {
                GameResourcesManager.Instance.OnNoAdsChangeState -= GameResourcesManager_OnNoAdsChangeState;
                GameResourcesManager.Instance.OnChangeSoundState -= GameResourcesManager_OnChangeSoundState;
            }

            if (!VkController.IsNull)
            {
				VkController.Instance.OnLoginGame			        -= LoggedInHandler;
            }
        }

        public void ClickVkPanelButton()
        {
            GameResourcesManager.Instance.ChangeGameProcess(GameProcess.VkPanel);
        }

        public void ClickSoundButton()
        {
            // The icon is not changed here; it is only ever set by the OnChangeSoundState handler.
            GameResourcesManager.Instance.IsSoundEnable = !GameResourcesManager.Instance.IsSoundEnable;
        }

        private void LoggedInHandler(bool isLogin)
        {
            // The login prompt is shown only while not logged in.
            vkLogin.gameObject.SetActive(!isLogin);
        }

        private void GameResourcesManager_OnChangeSoundState(bool value)
        {
            soundButtonImage.sprite = value ? soundOnSprite : soundOffSprite;
        }

        private void GameResourcesManager_OnNoAdsChangeState(bool value)
        {
            Debug.Log("Change no ads: " + value);
            // When no-ads is true the button is disabled and its image hidden; false restores
            // both.
            noAdsButton.interactable = !value;
            noAdsImage.gameObject.SetActive(!value);
        }
    }
}
