// Stand-in for the Unity engine: the host's side, which is no engine API. It loads a scene from a
// build method, runs frames at a fixed step and resets everything for a fresh start; it sends the
// scripts' messages (Awake, OnEnable, Start, Update, OnDisable, OnDestroy) and runs coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class EngineHost
    {
        public const float FrameTime = 1f / 60f;

        internal static readonly List<GameObject> roots = new List<GameObject>();
        private static readonly List<Routine> routines = new List<Routine>();
        private static readonly List<Action> scenes = new List<Action>();
        internal static int sceneIndex, pendingScene = -1;
        private static int frameCount;
        private static bool loading;

        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator routine;
            public object wait;
            public float until;
            public int frame;
        }

        // Loads the scene that build makes, as build index 0.
        public static void LoadScene(Action build)
        {
            scenes.Clear();
            scenes.Add(build);
            Load(0);
        }

        public static void Frame()
        {
            if (pendingScene >= 0)
            {
                Load(pendingScene);
            }
            frameCount++;
            Time.deltaTime = FrameTime;
            Time.time += FrameTime;
            foreach (MonoBehaviour b in Behaviours())
            {
                if (b.enabledNow && !b.started)
                {
                    b.started = true;
                    b.Send("Start");
                }
            }
            foreach (MonoBehaviour b in Behaviours())
            {
                if (b.enabledNow && b.started)
                {
                    b.Send("Update");
                }
            }
            Resume(false);
            Resume(true);
        }

        public static void Run(float seconds)
        {
            for (float t = 0f; t < seconds; t += FrameTime)
            {
                Frame();
            }
        }

        // Destroys every object, kept ones too, and clears the time, the coroutines and the stored prefs.
        public static void Reset(string persistentDataPath)
        {
            foreach (GameObject go in roots.OrderBy(g => g.kept).ToArray())
            {
                Destroy(go);
            }
            roots.Clear();
            routines.Clear();
            pendingScene = -1;
            Time.time = 0f;
            Application.dataPath = persistentDataPath;
            PlayerPrefs.values = null;
        }

        private static void Load(int index)
        {
            pendingScene = -1;
            foreach (GameObject go in roots.ToArray())
            {
                if (!go.kept)
                {
                    Destroy(go);
                }
            }
            sceneIndex = index;
            loading = true;
            scenes[index]();
            loading = false;
            foreach (GameObject go in roots.ToArray())
            {
                Refresh(go);
            }
        }

        internal static IEnumerable<GameObject> All()
        {
            return roots.ToArray().SelectMany(Tree);
        }

        private static IEnumerable<GameObject> Tree(GameObject go)
        {
            return new[] { go }.Concat(go.transform.children.ToArray().SelectMany(c => Tree(c.gameObject)));
        }

        private static List<MonoBehaviour> Behaviours()
        {
            return All().SelectMany(go => go.components.OfType<MonoBehaviour>()).ToList();
        }

        // Sends Awake, OnEnable or OnDisable where an object's state in the hierarchy has changed.
        internal static void Refresh(GameObject go)
        {
            if (loading)
            {
                return;
            }
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToArray())
            {
                if (go.activeInHierarchy && !b.awoken)
                {
                    b.awoken = true;
                    b.Send("Awake");
                }
                if (go.activeInHierarchy != b.enabledNow)
                {
                    b.enabledNow = !b.enabledNow;
                    b.Send(b.enabledNow ? "OnEnable" : "OnDisable");
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                Refresh(child.gameObject);
            }
        }

        internal static void Destroy(GameObject go)
        {
            if (go.destroyed)
            {
                return;
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                Destroy(child.gameObject);
            }
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>())
            {
                if (b.enabledNow)
                {
                    b.enabledNow = false;
                    b.Send("OnDisable");
                }
                if (b.awoken)
                {
                    b.Send("OnDestroy");
                }
            }
            go.components.ForEach(c => c.destroyed = true);
            go.destroyed = true;
            if (go.transform.parentTransform != null)
            {
                go.transform.parentTransform.children.Remove(go.transform);
            }
            roots.Remove(go);
        }

        // Runs a coroutine up to its next yield and keeps it until what it waits for comes.
        internal static void Step(Routine r)
        {
            if (r.routine.MoveNext())
            {
                r.wait = r.routine.Current;
                r.until = r.wait is WaitForSeconds w ? Time.time + w.seconds : 0f;
                r.frame = frameCount;
                routines.Add(r);
            }
        }

        private static void Resume(bool endOfFrame)
        {
            foreach (Routine r in routines.ToArray())
            {
                routines.Remove(r);
                if (r.owner == null || !r.owner.gameObject.activeInHierarchy)
                {
                    continue;
                }
                // A yield of anything other than WaitForSeconds or WaitForEndOfFrame, such as
                // another IEnumerator, only waits one frame here, whereas Unity runs a yielded
                // IEnumerator to its end before resuming.
                bool ready = endOfFrame ? r.wait is WaitForEndOfFrame
                    : !(r.wait is WaitForEndOfFrame) && r.frame < frameCount && Time.time >= r.until;
                if (ready)
                {
                    Step(r);
                }
                else
                {
                    routines.Add(r);
                }
            }
        }
    }
}
