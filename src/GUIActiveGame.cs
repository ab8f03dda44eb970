/*
 * In-game HUD that runs on each enable. It either offers a rewarded-video unlock after a game over
 * or briefly flashes the level number, and it shows or hides the previous and next level panels
 * based on the current and highest levels. Button handlers forward to GameManager for shooting,
 * level stepping and clearing a level after a completed ad, and to GameResourcesManager for
 * returning to the menu. The level-number fade tween is kept in a field so ChangeLevel can stop it
 * before fading the text back in.
 */
namespace net.priririx.dotdouble {
    using AppAdvisory.ii;
    using UnityEngine;

    using DG.Tweening;
    using UnityEngine.UI;
    using net.priririx.Lang;

    using net.priririx.ads;

    public class GUIActiveGame : MonoBehaviour {

        [SerializeField]
        private GameManager gameManager;
        [SerializeField]
        private RectTransform buttonUnlock;
        [SerializeField]
        private RectTransform prevLevelPanel;
        [SerializeField]
        private RectTransform nextLevelPanel;
        [SerializeField]
        private Text currentLevelText;
        [SerializeField]
        private GUIPopupWindow popupWindow;
        [SerializeField]
        private Text levelText;

        [SerializeField]
        private Image buttonNextImage;
        [SerializeField]
        private Image buttonPrevImage;
        [SerializeField]
        private Image childNextImage;
        [SerializeField]
        private Image childPrevImage;

        [SerializeField]
        private Image fadeImage;

        public Image FadeImage {
            get {
                return fadeImage;
            }
        }

        private GameResourcesManager gameResourcesManager {
            get { return GameResourcesManager.Instance; }
        }

        #region Events
        void OnEnable() {
            ShowButtonUnlock();
            ActionLevelPanel();
        }
        #endregion

        private Tweener levelTextFadeTweener;
        public void ShowButtonUnlock() {

            // Hidden by default; only the rewarded-ad branch below can make it visible again.
            buttonUnlock.transform.localScale = Vector3.zero;
            if (gameResourcesManager.IsGameOverOnLevel) {

                if (FyberIntegration.Instance.IsLoadedRewardedVideoAd) {
                    // After the first game over on a level the button scales in. From the second
                    // one on it appears at full size and pulses: six 0.26s yoyo loops make three
                    // grow-and-shrink cycles to 1.15×.
                    if (gameResourcesManager.CountGameOverOnLevel > 1) {
                        buttonUnlock.transform.localScale = Vector3.one;
                        buttonUnlock.transform.DOScale(Vector3.one * 1.15f, 0.26f).SetLoops(6, LoopType.Yoyo);
                    } else {
                        buttonUnlock.transform.DOScale(Vector3.one, 0.3f);
                    }
                } else {
                    // With no ad loaded the button stays hidden and a load is requested, so a
                    // later enable can offer it.
                    FyberIntegration.Instance.RequestRewardedVideo();
                }
            } else {
                levelText.color = new Color32(255, 255, 255, 255);
                levelText.text = gameResourcesManager.CurrentLevel.ToString();
                // The number stays fully opaque for 0.45s, then fades out over 0.2s.
                levelTextFadeTweener = levelText.DOFade(0f, 0.2f).SetDelay(0.45f);
            }

        }

        void ActionLevelPanel() {
            // Hidden on level 1 except when MaxLevel is exactly LAST_LEVEL + 1; shown on every
            // other level.
            if (gameResourcesManager.CurrentLevel == 1 && gameResourcesManager.MaxLevel != GameManager.LAST_LEVEL + 1) {
                prevLevelPanel.gameObject.SetActive(false);
            } else {
                prevLevelPanel.gameObject.SetActive(true);
            }

            // Past LAST_LEVEL the next-level panel keeps whatever active state it already had.
            if (gameResourcesManager.CurrentLevel <= GameManager.LAST_LEVEL) {
                if (gameResourcesManager.CurrentLevel == gameResourcesManager.MaxLevel) {
                    nextLevelPanel.gameObject.SetActive(false);
                } else {
                    nextLevelPanel.gameObject.SetActive(true);
                }
            }

            currentLevelText.text = gameResourcesManager.CurrentLevel.ToString() + " / 1200";

        }

        #region Buttons
        public void ClickUnlockButton() {
            buttonUnlock.transform.DOScale(Vector3.zero, 0.3f);
            // Once consent is stored the ad plays at once, and the level is cleared only if the
            // video reports completion.
            if (gameResourcesManager.IsAcceptViewRewardedAds) {
                FyberIntegration.Instance.ShowRewardedVideoAd((isCompleted) => {
                    if (isCompleted) {
                        gameManager.LevelCleared();
                    }


                });
            } else {
                popupWindow.gameObject.SetActive(true);
                popupWindow.MessageLabel.text = LanguageManager.Instance.GetText("Global", "ShowRewardedAdsMessage");

                // The popup is reused, so old listeners are removed first; otherwise each click
                // would stack another handler and run the ad several times.
                popupWindow.NoButton.onClick.RemoveAllListeners();
                popupWindow.NoButton.onClick.AddListener(() => {
                    popupWindow.gameObject.SetActive(false);
                });
                popupWindow.YesButton.onClick.RemoveAllListeners();

                popupWindow.YesButton.onClick.AddListener(() => {
                    popupWindow.gameObject.SetActive(false);
                    FyberIntegration.Instance.ShowRewardedVideoAd((isCompleted) => {
                        if (isCompleted) {
                            gameManager.LevelCleared();
                        }
                    });

                    // Consent is recorded when Yes is pressed, whether or not the ad completes, so
                    // later clicks skip the popup.
                    gameResourcesManager.IsAcceptViewRewardedAds = true;
                });
            }

        }

        public void ClickGameArea() {
            
            gameManager.StartShoot();
        }

        public void ClickHomeButton() {
            GameResourcesManager.Instance.ChangeGameProcess(GameProcess.Menu);
        }

        public void ClickNextLevel() {

            AnimClickButton(buttonNextImage, childNextImage);
            gameManager.OnClickedButtonNext();

        }

        public void ClickPrevLevel() {

            AnimClickButton(buttonPrevImage, childPrevImage);
            gameManager.OnClickedButtonLast();
        }

        public void AnimClickButton(Image buttonImage, Image childImage) {
            // Only the child overlay animates. It scales to 1.3× over 0.3s, jumps to 0.4 alpha
            // within 0.05s, then fades out between 0.2s and 0.3s.
            Sequence seq = DOTween.Sequence();
            
            seq.Insert(0f, childImage.transform.DOScale(1.3f, 0.3f));
            seq.Insert(0f, childImage.DOFade(0.4f, 0.05f));
            seq.Insert(0.2f, childImage.DOFade(0f, 0.1f));
            seq.SetEase(Ease.Linear);
        }
        #endregion

        public void ChangeLevel() {
            // A still-running fade-out is killed so it cannot pull the text back to transparent
            // while the fade-in below runs.
            if (levelTextFadeTweener != null && levelTextFadeTweener.IsPlaying()) {
                levelTextFadeTweener.Kill();
            }
            levelText.DOFade(1f, 0.2f).SetDelay(0.3f);
            levelText.text = gameResourcesManager.CurrentLevel.ToString();
        }
    }
}
