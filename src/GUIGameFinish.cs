/*
 * Handles the game-finish screen's buttons. One opens a yes/no popup whose Yes opens the app's
 * store page. The other two restart play at level 1 or at GameManager.LAST_LEVEL by setting the
 * level, playing the success sound, marking the process Active and reloading from the callback
 * passed to DOColorSuccess.
 */
using UnityEngine;
using AppAdvisory.ii;
using net.priririx.Lang;

namespace net.priririx.dotdouble
{
    public class GUIGameFinish : MonoBehaviour
    {
        [SerializeField]
        private GameManager gameManager;

        private void OnEnable()
        {
        }
        
        private void OnDisable()
        {
        }
        
        void Start()
        {
        }
        public void RateUs()
        {
            // Searches the scene for the controller on every call, only to reach its popup window.
            GUIController GUIcontroller = FindObjectOfType<GUIController>();

            GUIPopupWindow PopupWindow = GUIcontroller.PopupWindow;
            PopupWindow.gameObject.SetActive(true);
            PopupWindow.MessageLabel.text = LanguageManager.Instance.GetText("Global", "RateUsMessage");
            PopupWindow.TwoButtonPopupWindowActivate();

            // Clearing first stops listeners added by earlier uses of this popup from firing
            // alongside the new ones.
            PopupWindow.NoButton.onClick.RemoveAllListeners();
            PopupWindow.NoButton.onClick.AddListener(() => 
            {
                PopupWindow.gameObject.SetActive(false);
            });

            PopupWindow.YesButton.onClick.RemoveAllListeners();
            PopupWindow.YesButton.onClick.AddListener(() => 
            {
                Application.OpenURL("https://play.google.com/store/apps/details?id=net.priririx.dotdouble");
                PopupWindow.gameObject.SetActive(false);
            });
        }

        public void ClickNextLevel()
        {
            // Set before the reload, which runs later from the DOColorSuccess callback and so sees
            // this level.
            GameResourcesManager.Instance.CurrentLevel = 1;
            gameManager.PlaySoundSuccess();
            GameResourcesManager.Instance.SetGameProcess(GameProcess.Active);
            gameManager.DOColorSuccess(() => {
                gameManager.ReloadLevel(false);
            });
        }

        public void ClickPrevLevel()
        {
            GameResourcesManager.Instance.CurrentLevel = GameManager.LAST_LEVEL;
            gameManager.PlaySoundSuccess();
            GameResourcesManager.Instance.SetGameProcess(GameProcess.Active);
            gameManager.DOColorSuccess(() => {
                gameManager.ReloadLevel(false);
            });
        }
    }
}
