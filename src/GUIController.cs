/*
 * Switches the scene's UI panels in response to GameResourcesManager's game-process change event
 * and hosts the menu button handlers. The handler is subscribed in OnEnable and removed in
 * OnDisable. Start passes the stored process back in so the first layout goes through the same
 * switch. Each case enables its own panel and disables only the panels it lists, so Settings and
 * Loading open on top of whatever is showing. Sharing captures the screen to a PNG and hands it to
 * an Android send intent.
 */
namespace net.priririx.dotdouble {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using AppAdvisory.ii;
    using UnityEngine;
    using UnityEngine.SceneManagement;

    public class GUIController : MonoBehaviour {
        [SerializeField]
        private GameManager gameManager;

        [Header("UI Panels")]
        [SerializeField]
        private GUIMainMenu guiMenu;
        [SerializeField]
        private GUISettings guiSettings;
        [SerializeField]
        private GUIVkPanel guiVkPanel;
        [SerializeField]
        private GUIPopupWindow guiPopupWindow;
        [SerializeField]
        private GUIFriends guiFriends;
        [SerializeField]
        private GameObject guiLoadingPanel;
        [SerializeField]
        private GameObject guiActiveGame;
        [SerializeField]
        private GUIGameFinish guiFinishGame;

        public GUIPopupWindow PopupWindow {
            get {
                return guiPopupWindow;
            }
        }

        #region Events
        void OnEnable() {
            GameResourcesManager.Instance.OnChangeGameProcess += GameResourcesManager_OnChangeGameProcess;
        }

        void OnDisable() {
            // Unsubscribing is skipped when IsNull reports that the manager no longer exists.
            if (!GameResourcesManager.IsNull) {
                GameResourcesManager.Instance.OnChangeGameProcess -= GameResourcesManager_OnChangeGameProcess;
            }
        }

        void Start() {

            // OnEnable runs before Start, so the handler is already subscribed when the stored
            // process is passed back in here.
            GameResourcesManager.Instance.ChangeGameProcess(GameResourcesManager.Instance.Process);

        }
        #endregion

        #region Events for game scene
        void GameResourcesManager_OnChangeGameProcess(GameProcess process) {

            Debug.Log("Change Game process: " + process.ToString());

            switch (process) {
                case GameProcess.Active:
                    guiMenu.gameObject.SetActive(false);
                    guiLoadingPanel.SetActive(false);
                    guiFinishGame.gameObject.SetActive(false);
                    guiActiveGame.gameObject.SetActive(true);

                    break;
                // Settings only shows its own panel and hides nothing, so it overlays the current
                // screen; the Menu case is what hides it again.
                case GameProcess.Settings:
                    // Настройки 
                    guiSettings.gameObject.SetActive(true);
                    break;

                case GameProcess.FinishGame:
                    guiMenu.gameObject.SetActive(false);
                    guiActiveGame.gameObject.SetActive(false);
                    guiFinishGame.gameObject.SetActive(true);

                    break;

                case GameProcess.Menu:
                    guiSettings.gameObject.SetActive(false);
                    guiActiveGame.gameObject.SetActive(false);
                    guiLoadingPanel.SetActive(false);
                    guiVkPanel.gameObject.SetActive(false);
                    guiFinishGame.gameObject.SetActive(false);
                    guiMenu.gameObject.SetActive(true);

                    break;

                // Loading also overlays; the Active, Menu, VkPanel and VkFriends cases hide it.
                case GameProcess.Loading:
                    guiLoadingPanel.SetActive(true);
                    break;

                case GameProcess.VkPanel:
                    guiLoadingPanel.SetActive(false);
                    guiMenu.gameObject.SetActive(false);
                    guiFriends.gameObject.SetActive(false);

                    guiVkPanel.gameObject.SetActive(true);
                    break;

                case GameProcess.VkFriends:
                    guiLoadingPanel.SetActive(false);
                    guiMenu.gameObject.SetActive(false);
                    guiVkPanel.gameObject.SetActive(false);
                    guiFriends.gameObject.SetActive(true);
                    break;
            }
        }
        #endregion

        #region Buttons

        public void ClickPlayGame() {

            // The process is stored before the reload so that Start, which re-applies
            // Instance.Process, can bring up the game panel in the reloaded scene.
            GameResourcesManager.Instance.SetGameProcess(GameProcess.Active);

            gameManager.CleanMemory();
            // Loading the active scene's own build index in Single mode replaces the current scene
            // with a fresh copy of itself.
            SceneManager.LoadSceneAsync(SceneManager.GetActiveScene().buildIndex, LoadSceneMode.Single);
            gameManager.CleanMemory();
        }


        public void ClickToMainMenu() {
            GameResourcesManager.Instance.ChangeGameProcess(GameProcess.Menu);
        }

        public void ClickNoAds() {
            InAppManager.Instance.BuyProductID(InAppManager.pNoAds);
        }

        public void ClickRestorePurchases() {
            InAppManager.Instance.RestorePurchases();
        }

        public void ClickToLoginVk() {
            VkController.Instance.Login();
        }

        public void ClickToLogoutVk() {
            VkController.Instance.LogOut();
        }

        public void ClickToRateTable() {
            GameServicesIntegration.Instance.ShowRating();
        }

        public void ClickShareButton() {
            StartCoroutine(ShareScreenshot());
        }


        public IEnumerator ShareScreenshot() {
            // ReadPixels reads the frame buffer, which holds the finished frame only after
            // rendering completes; reading earlier could capture a partial frame.
            yield return new WaitForEndOfFrame();

            // RGB24 drops alpha, and the final true requests mipmaps.
            Texture2D screenTexture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, true);
            screenTexture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
            screenTexture.Apply();

            byte[] dataToSave = screenTexture.EncodeToPNG();
            // Only the PNG bytes are needed after encoding, so the texture is destroyed to release
            // its native memory on every share.
            Destroy(screenTexture);
            // The file name is the local time to the second, so two shares within the same second
            // write to the same file.
            string destination = Path.Combine(Application.persistentDataPath, System.DateTime.Now.ToString("yyyy-MM-dd-HHmmss") + ".png");
            File.WriteAllBytes(destination, dataToSave);

            // The message is formatted with MaxLevel, the highest level reached, followed by a
            // store link built from GooglePackageName.
            string shareText =
                net.priririx.Lang.LanguageManager.Instance.Format("GameOverScreen", "ShareMessage", GameResourcesManager.Instance.MaxLevel.ToString());
            shareText += " https://play.google.com/store/apps/details?id=" + GameServiceIds.GooglePackageName;

            AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
            AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
            intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
            AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
            AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + destination);
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), shareText);
            intentObject.Call<AndroidJavaObject>("setType", "image/png");

            AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
            currentActivity.Call("startActivity", intentObject);
        }

        void ScreenshotSaved() {

        }
        #endregion
    }
}
