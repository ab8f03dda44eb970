// Stand-in for the Unity engine: objects, components, scripts and transforms, written from this
// game's calls. EngineHost.cs runs them the way the engine does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        // A destroyed object compares equal to null, as in the engine.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        // The game destroys game objects and its screenshot textures.
        public static void Destroy(Object obj)
        {
            // Destroying happens at once here, children and messages included, where Unity waits
            // until the end of the current frame. A component other than a game object is only
            // marked destroyed: it stays in its object's component list and gets no OnDisable or
            // OnDestroy, whereas Unity removes it from the object.
            if (obj is GameObject)
            {
                EngineHost.Destroy((GameObject)obj);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            go.kept = true;
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in EngineHost.All())
            {
                foreach (Component c in go.components)
                {
                    if (type.IsInstanceOfType(c) && go.activeInHierarchy)
                    {
                        return c;
                    }
                }
            }
            return null;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        // Copies the object's tree with its components; references inside the tree point at the copies.
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = Clone(source, map);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component c)
                {
                    CopyFields(c, (Component)pair.Value, map);
                }
            }
            copy.transform.SetParent(parent);
            // This forces the copy active even when the original was inactive, where Unity gives
            // the clone the original's active state.
            copy.SetActive(true);
            return (T)map[original];
        }

        private static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
        {
            // The copy keeps the original's name, whereas Unity appends "(Clone)" to it.
            GameObject copy = new GameObject(source.name);
            copy.activeSelf = false;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components)
            {
                if (!(c is Transform))
                {
                    map[c] = copy.AddComponent(c.GetType());
                }
            }
            foreach (Transform child in source.transform.children)
            {
                Clone(child.gameObject, map).transform.SetParent(copy.transform);
            }
            copy.activeSelf = source.activeSelf;
            return copy;
        }

        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField)))
                    {
                        continue;
                    }
                    object value = f.GetValue(from);
                    if (value is Object o && map.TryGetValue(o, out Object mine))
                    {
                        value = mine;
                    }
                    else if (value is UnityEvent e)
                    {
                        value = e.Copy();
                    }
                    // Values that are neither Unity objects nor UnityEvents, such as lists and
                    // arrays, end up shared with the original here. Unity's serialization gives
                    // the clone its own copies.
                    f.SetValue(to, value);
                }
            }
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;

        public GameObject(string name)
        {
            this.name = name;
            activeSelf = true;
            transform = new RectTransform();
            transform.gameObject = this;
            components.Add(transform);
            EngineHost.roots.Add(this);
        }

        public Transform transform { get; private set; }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get; internal set; }

        public bool activeInHierarchy
        {
            get { return !destroyed && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (activeSelf != value)
            {
                activeSelf = value;
                EngineHost.Refresh(this);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            EngineHost.Refresh(this);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T found)
                {
                    return found;
                }
            }
            return default(T);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
        private static readonly Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();
        /// <summary>
        /// A script here is enabled exactly while its object is active in the hierarchy; there is
        /// no per-script enabled switch as in Unity, so OnEnable and OnDisable follow SetActive,
        /// parenting and destruction alone.
        /// </summary>
        internal bool awoken, enabledNow, started;

        // Calls the script's message of that name, private ones too, if it has one.
        internal void Send(string message)
        {
            string key = GetType().FullName + "." + message;
            MethodInfo method;
            if (!messages.TryGetValue(key, out method))
            {
                for (Type t = GetType(); method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                messages[key] = method;
            }
            if (method != null)
            {
                // An exception thrown by a message leaves the host's frame here, stopping the
                // scripts after it, whereas Unity logs it and goes on with the other scripts.
                method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
            }
        }

        public void StartCoroutine(IEnumerator routine)
        {
            // This starts even on an inactive object and runs to the first yield, where Unity
            // refuses to start it; the routine is then dropped at the next Resume.
            EngineHost.Step(new EngineHost.Routine { owner = this, routine = routine });
        }
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion localRotation = Quaternion.identity;

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value); }
        }

        public int childCount { get { return children.Count; } }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
            set
            {
                Quaternion p = parentTransform == null ? Quaternion.identity : parentTransform.rotation;
                localRotation = new Quaternion(-p.x, -p.y, -p.z, p.w) * value;
            }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void SetParent(Transform newParent)
        {
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
            }
            else
            {
                EngineHost.roots.Remove(gameObject);
            }
            // Local position, rotation and scale stay as they were, as with Unity's
            // SetParent(parent, false), not Unity's default, which keeps the world placement.
            parentTransform = newParent;
            if (newParent != null)
            {
                newParent.children.Add(this);
            }
            else
            {
                EngineHost.roots.Add(gameObject);
            }
            EngineHost.Refresh(gameObject);
        }
    }

    // Every game object here has a RectTransform, so UI fields and plain transforms share one type.
    public class RectTransform : Transform
    {
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitForEndOfFrame
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class Header : Attribute
    {
        public Header(string header)
        {
        }
    }
}
