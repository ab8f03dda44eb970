/*
 * Returns the game to the Menu process whenever VkController raises OnLoginGame while this object
 * is enabled; the handler ignores the flag it receives.
 */
using UnityEngine;
using net.priririx.dotdouble.WWWRequest;

namespace net.priririx.dotdouble
{
    public class GUILoginController : MonoBehaviour
    {
        [SerializeField]RectTransform rectPersBack;

        void OnEnable()
        {
            VkController.Instance.OnLoginGame           += LoggedInHandler;
        }

        void OnDisable()
        {
            VkController.Instance.OnLoginGame           -= LoggedInHandler;          
        }

        void LoggedInHandler(bool data)
        {
            GameResourcesManager.Instance.ChangeGameProcess(GameProcess.Menu);
        }
    }
}
