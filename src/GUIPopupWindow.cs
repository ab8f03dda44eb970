/*
 * Holds one popup's message text and buttons; callers set the text and wire the Yes and No
 * listeners themselves.
 */
using UnityEngine;
using UnityEngine.UI;


namespace net.priririx.dotdouble
{
    public class GUIPopupWindow : MonoBehaviour
    {
        [SerializeField] public Text
            MessageLabel;

        [SerializeField] public Button
            YesButton,
            NoButton,
            OneYesButton;
        

        void Start()
        {
        }

        /// <summary>
        /// Switches to the single-button layout, with Yes and No hidden and OneYesButton shown;
        /// OneButtonPopupWindowDeactivate sets exactly these three states back.
        /// </summary>
        public void OneButtonPopupWindowActivate()
        {
            YesButton.gameObject.SetActive(false);
            NoButton.gameObject.SetActive(false);
            OneYesButton.gameObject.SetActive(true);
        }

        public void OneButtonPopupWindowDeactivate()
        {
            YesButton.gameObject.SetActive(true);
            NoButton.gameObject.SetActive(true);
            OneYesButton.gameObject.SetActive(false);
        }

        public void TwoButtonPopupWindowActivate()
        {
            
        }

        public void TwoButtonPopupWindowDeactivate()
        {
        }
    }
}
