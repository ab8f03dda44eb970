using UnityEngine;

namespace net.priririx.dotdouble
{
    /// <summary>
    /// The one object of T, found in the scene or created, and kept across scene loads.
    /// </summary>
    public class Singleton<T> : MonoBehaviour where T : Singleton<T>
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<T>();
                    if (instance == null)
                    {
                        instance = new GameObject(typeof(T).Name).AddComponent<T>();
                    }
                    DontDestroyOnLoad(instance.gameObject);
                }
                return instance;
            }
        }

        /// <summary>
        /// True when there is none or it was destroyed; never creates one.
        /// </summary>
        public static bool IsNull
        {
            get { return instance == null; }
        }
    }
}
