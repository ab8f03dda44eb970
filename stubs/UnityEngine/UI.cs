// Stand-in for the Unity engine: UI, events and scene loading, written from this game's calls.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            calls.Add(call);
        }

        public void RemoveAllListeners()
        {
            calls.Clear();
        }

        public void Invoke()
        {
            foreach (UnityAction call in calls.ToArray())
            {
                call();
            }
        }

        internal UnityEvent Copy()
        {
            UnityEvent copy = new UnityEvent();
            copy.calls.AddRange(calls);
            return copy;
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : MonoBehaviour
    {
        public Color color = new Color(1f, 1f, 1f, 1f);
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public UnityEvent onClick = new UnityEvent();
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single
    }

    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene()
        {
            return new Scene { buildIndex = EngineHost.sceneIndex };
        }

        // The scene is loaded at the start of the next frame.
        public static void LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
        {
            // Unlike Unity, whose LoadSceneAsync returns an AsyncOperation, this stub returns
            // nothing and only stores the index, so a second call overwrites the first request.
            EngineHost.pendingScene = sceneBuildIndex;
        }
    }
}
