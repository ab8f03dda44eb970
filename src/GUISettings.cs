/*
 * Shows the settings screen's sound icon and no-ads button state from GameResourcesManager. It
 * sets both from current values on enable, then follows OnChangeSoundState and OnNoAdsChangeState
 * until disabled.
 */
using UnityEngine;
using UnityEngine.UI;

namespace net.priririx.dotdouble
{
    public class GUISettings : MonoBehaviour
    {
        [SerializeField] private Image soundButtonImage;
        [SerializeField] private Sprite soundOnSprite;
        [SerializeField] private Sprite soundOffSprite;
        [SerializeField] private Image musicButtonImage;
        [SerializeField] private Sprite musicOnSprite;
        [SerializeField] private Sprite musicOffSprite;
        [SerializeField] private Button noAdsButton;

        void OnEnable()
        {
            // With IsNoAds true the button is made non-interactable.
            noAdsButton.interactable = !GameResourcesManager.Instance.IsNoAds;
            soundButtonImage.sprite = GameResourcesManager.Instance.IsSoundEnable ? soundOnSprite : soundOffSprite;
            
            GameResourcesManager.Instance.OnChangeSoundState += GameResourcesManager_OnChangeSoundState;
            GameResourcesManager.Instance.OnNoAdsChangeState += GameResourcesManager_OnNoAdsChangeState;
        }

        void OnDisable()
        {
            // Unsubscribing is skipped when the manager reports IsNull, so Instance is not reached
            // then.
            if (!GameResourcesManager.IsNull)
            {
                GameResourcesManager.Instance.OnChangeSoundState -= GameResourcesManager_OnChangeSoundState;
                GameResourcesManager.Instance.OnNoAdsChangeState -= GameResourcesManager_OnNoAdsChangeState;
            }
        }

        private void GameResourcesManager_OnChangeSoundState(bool value)
        {
            // Same sprite choice as in OnEnable: true shows soundOnSprite, false shows
            // soundOffSprite.
            soundButtonImage.sprite = value ? soundOnSprite : soundOffSprite;
        }

        private void GameResourcesManager_OnChangeMusicState(bool value)
        {
            musicButtonImage.sprite = value ? musicOnSprite : musicOffSprite;
        }

        private void GameResourcesManager_OnNoAdsChangeState(bool value)
        {
            // Mirrors the rule applied in OnEnable, so the initial state and later changes agree.
            noAdsButton.interactable = !value;
        }
    }
}
