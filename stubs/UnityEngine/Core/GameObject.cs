// Stand-in for UnityEngine.GameObject (Unity engine): name, tag, layer, active state, components, Find and SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        internal bool activeSelfField = true;

        internal bool dontDestroyOnLoad;

        internal bool isPrefabAsset;

        internal string sceneName;

        private Transform transformField;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, typeof(Transform), true)
        {
        }

        public GameObject(string name, params Type[] components) : this(name, components.FirstOrDefault(t => typeof(Transform).IsAssignableFrom(t)) ?? typeof(Transform), true)
        {
            foreach (Type t in components)
            {
                if (!typeof(Transform).IsAssignableFrom(t))
                {
                    AddComponent(t);
                }
            }
        }

        internal GameObject(string name, Type transformType, bool register)
        {
            this.name = name;
            transformField = (Transform)Activator.CreateInstance(transformType, true);
            transformField.gameObjectField = this;
            this.components.Add(transformField);
            isPrefabAsset = UnityStandIn.PlayerLoop.buildingPrefab;
            if (register)
            {
                RegisterHierarchy();
            }
        }

        public Transform transform
        {
            get { return transformField; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public string tag { get; set; } = "Untagged";

        /// <summary>
        /// Any integer is stored here, where Unity logs an error for a layer outside 0 to 31.
        /// </summary>
        public int layer { get; set; }

        public bool activeSelf
        {
            get { return activeSelfField; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (!activeSelfField || destroyed)
                {
                    return false;
                }
                Transform parent = transformField.parent;
                return parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        internal bool IsAsset
        {
            get { return transformField.root.gameObject.isPrefabAsset; }
        }

        public void SetActive(bool value)
        {
            if (value == activeSelfField)
            {
                return;
            }
            List<MonoBehaviour> before = Behaviours().Where(b => b.isActiveAndEnabled).ToList();
            activeSelfField = value;
            if (IsAsset || !UnityStandIn.PlayerLoop.IsLive(this))
            {
                return;
            }
            if (value)
            {
                WakeHierarchy();
            }
            else
            {
                foreach (MonoBehaviour b in before)
                {
                    b.StopAllCoroutines();
                    UnityStandIn.PlayerLoop.Sleep(b);
                }
            }
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (!c.destroyed && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public Component GetComponent(string type)
        {
            return components.FirstOrDefault(c => !c.destroyed && c.GetType().Name == type);
        }

        public T[] GetComponents<T>()
        {
            return components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            return ComponentsInChildren(type, includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return ComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transformField; t != null; t = t.parent)
            {
                if (t.gameObject.activeInHierarchy || IsAsset)
                {
                    Component c = t.gameObject.GetComponent(typeof(T));
                    if (c != null)
                    {
                        return (T)(object)c;
                    }
                }
            }
            return default(T);
        }

        private IEnumerable<Component> ComponentsInChildren(Type type, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy && !IsAsset)
            {
                yield break;
            }
            foreach (Component c in components.ToList())
            {
                if (!c.destroyed && type.IsInstanceOfType(c))
                {
                    yield return c;
                }
            }
            foreach (Transform child in transformField.children.ToList())
            {
                foreach (Component c in child.gameObject.ComponentsInChildren(type, includeInactive))
                {
                    yield return c;
                }
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type needed in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
                {
                    if (needed != null && GetComponent(needed) == null)
                    {
                        AddComponent(needed);
                    }
                }
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                return ReplaceTransform(type);
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObjectField = this;
            components.Add(c);
            if (c is MonoBehaviour b && activeInHierarchy && !IsAsset && UnityStandIn.PlayerLoop.IsLive(this))
            {
                UnityStandIn.PlayerLoop.Wake(b);
            }
            return c;
        }

        private Transform ReplaceTransform(Type type)
        {
            Transform old = transformField;
            if (type.IsInstanceOfType(old))
            {
                return old;
            }
            Transform t = (Transform)Activator.CreateInstance(type, true);
            t.gameObjectField = this;
            t.TakeOver(old);
            components[components.IndexOf(old)] = t;
            transformField = t;
            return t;
        }

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        /// <summary>
        /// Every live MonoBehaviour is called whether or not the object is active in the hierarchy,
        /// unlike Unity, which sends no messages to inactive objects.
        /// </summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component c in components.ToList())
            {
                if (c is MonoBehaviour && !c.destroyed)
                {
                    received |= UnityStandIn.PlayerLoop.CallMessage(c, methodName, value);
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        /// <summary>
        /// The options argument is ignored: each object gets DontRequireReceiver, so no error is
        /// logged when nothing receives the call, unlike Unity with RequireReceiver.
        /// </summary>
        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
            foreach (Transform child in transformField.children.ToList())
            {
                child.gameObject.BroadcastMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
            }
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string[] parts = name.Trim('/').Split('/');
                foreach (GameObject root in UnityStandIn.PlayerLoop.LiveObjects().Where(g => g.transform.parent == null && g.name == parts[0]))
                {
                    Transform found = parts.Length == 1 ? root.transform : root.transform.Find(string.Join("/", parts.Skip(1)));
                    if (found != null && found.gameObject.activeInHierarchy)
                    {
                        return found.gameObject;
                    }
                }
                return null;
            }
            return UnityStandIn.PlayerLoop.LiveObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return FindGameObjectsWithTag(tag).FirstOrDefault();
        }

        /// <summary>
        /// Any tag string is accepted and an unknown tag gives an empty array, unlike Unity, which
        /// throws for a tag that is not defined.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            if (tag == null)
            {
                throw new ArgumentNullException(nameof(tag));
            }
            return UnityStandIn.PlayerLoop.LiveObjects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
        }

        internal IEnumerable<MonoBehaviour> Behaviours()
        {
            foreach (Component c in components.ToList())
            {
                if (c is MonoBehaviour b && !b.destroyed)
                {
                    yield return b;
                }
            }
            foreach (Transform child in transformField.children.ToList())
            {
                foreach (MonoBehaviour b in child.gameObject.Behaviours())
                {
                    yield return b;
                }
            }
        }

        internal IEnumerable<GameObject> Hierarchy()
        {
            yield return this;
            foreach (Transform child in transformField.children.ToList())
            {
                foreach (GameObject g in child.gameObject.Hierarchy())
                {
                    yield return g;
                }
            }
        }

        internal void RegisterHierarchy()
        {
            if (IsAsset)
            {
                return;
            }
            foreach (GameObject g in Hierarchy())
            {
                UnityStandIn.PlayerLoop.Register(g);
            }
        }

        internal void WakeHierarchy()
        {
            if (IsAsset || !activeInHierarchy)
            {
                return;
            }
            foreach (MonoBehaviour b in Behaviours().ToList())
            {
                if (b.gameObject.activeInHierarchy)
                {
                    UnityStandIn.PlayerLoop.Wake(b);
                }
            }
        }
    }
}
