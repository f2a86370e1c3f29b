// Stand-in for UnityEngine.Object (Unity engine): lifetime with Unity's null semantics, Instantiate, Destroy and the Find functions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private static int nextInstanceId;

        private int instanceId = ++nextInstanceId;

        internal bool destroyed;

        private string objectName = string.Empty;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public int GetInstanceID()
        {
            return instanceId;
        }

        internal Object ShallowCopy()
        {
            return (Object)MemberwiseClone();
        }

        internal void ResetIdentity()
        {
            instanceId = ++nextInstanceId;
            destroyed = false;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed;
            bool bNull = b is null || b.destroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !(o is null) && !o.destroyed;
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && destroyed;
        }

        public override int GetHashCode()
        {
            return instanceId;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Cloner.Clone(original, position, rotation, null);
        }

        /// <summary>
        /// instantiateInWorldSpace is ignored: the copy always keeps its local position, rotation
        /// and scale under the new parent, as Unity does only when the flag is false.
        /// </summary>
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
        {
            return Cloner.Clone(original, null, null, parent);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Clone(original, null, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Cloner.Clone(original, position, rotation, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Cloner.Clone(original, position, rotation, parent);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Cloner.Clone(original, null, null, parent);
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (obj)
            {
                UnityStandIn.PlayerLoop.QueueDestroy(obj, t);
            }
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj)
            {
                UnityStandIn.PlayerLoop.DestroyNow(obj);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go)
            {
                go.transform.root.gameObject.dontDestroyOnLoad = true;
            }
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            return FindObjectsOfType(type).FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in UnityStandIn.PlayerLoop.LiveObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    found.Add(go);
                }
                foreach (Component c in go.components)
                {
                    if (c && type.IsInstanceOfType(c))
                    {
                        found.Add(c);
                    }
                }
            }
            // Like Unity, the array is made of the type asked for, so that `as T[]` works.
            if (!typeof(Object).IsAssignableFrom(type))
            {
                return found.ToArray();
            }
            Object[] typed = (Object[])Array.CreateInstance(type, found.Count);
            found.CopyTo(typed);
            return typed;
        }
    }

    // Copies a GameObject hierarchy as Unity's Instantiate does: serialized fields are copied and references into the copied hierarchy point at the copy.
    internal static class Cloner
    {
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation, Transform parent)
        {
            if (!original)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject sourceRoot = original as GameObject ?? (original as Component)?.gameObject;
            // Only a GameObject or a component can be copied here; anything else throws, where
            // Unity can also copy other objects such as a ScriptableObject.
            if (sourceRoot == null)
            {
                throw new ArgumentException("Instantiate of " + original.GetType().Name + " is not supported by the stand-in.");
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copyRoot = CopyObjects(sourceRoot, map);
            copyRoot.name = sourceRoot.name + "(Clone)";
            copyRoot.transform.SetParent(parent, false);
            if (position.HasValue)
            {
                copyRoot.transform.position = position.Value;
            }
            if (rotation.HasValue)
            {
                copyRoot.transform.rotation = rotation.Value;
            }
            foreach (KeyValuePair<Object, Object> pair in map.ToList())
            {
                if (pair.Value is Component copy && !(copy is Transform))
                {
                    CopyFields(pair.Key, copy, map);
                }
            }
            copyRoot.RegisterHierarchy();
            copyRoot.WakeHierarchy();
            return map[original];
        }

        private static GameObject CopyObjects(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name, source.transform.GetType(), false);
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.activeSelfField = source.activeSelf;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            for (Type t = source.transform.GetType(); t != typeof(Transform); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    f.SetValue(copy.transform, f.GetValue(source.transform));
                }
            }
            foreach (Component c in source.components)
            {
                if (c is Transform || !c)
                {
                    continue;
                }
                Component cc = c is MonoBehaviour ? (Component)Activator.CreateInstance(c.GetType(), true) : (Component)c.ShallowCopy();
                cc.ResetIdentity();
                cc.gameObjectField = copy;
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in source.transform.children.ToList())
            {
                GameObject childCopy = CopyObjects(child.gameObject, map);
                childCopy.transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        private static void CopyFields(Object source, Component copy, Dictionary<Object, Object> map)
        {
            bool engineType = !(copy is MonoBehaviour);
            for (Type t = copy.GetType(); t != null && t != typeof(Component); t = t.BaseType)
            {
                bool stubBase = t.Assembly == typeof(Object).Assembly && (t == typeof(MonoBehaviour) || t == typeof(Behaviour));
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (stubBase && f.Name != "enabledField")
                    {
                        continue;
                    }
                    if (!engineType && !stubBase && !IsSerialized(f))
                    {
                        continue;
                    }
                    f.SetValue(copy, CopyValue(f.GetValue(source), map, engineType));
                }
            }
        }

        private static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)))
            {
                return false;
            }
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField)))
            {
                return false;
            }
            Type t = f.FieldType;
            if (typeof(Delegate).IsAssignableFrom(t))
            {
                return false;
            }
            if (t.IsGenericType)
            {
                return t.GetGenericTypeDefinition() == typeof(List<>);
            }
            // Any value type passes here, where Unity serializes a custom struct only when it
            // carries the Serializable attribute; jagged arrays and lists of lists pass too, which
            // Unity skips.
            return t.IsValueType || t.IsArray || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsDefined(typeof(SerializableAttribute), false);
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map, bool engineType)
        {
            if (value is Object o)
            {
                return map.TryGetValue(o, out Object mapped) ? mapped : o;
            }
            if (value is Array array && !engineType)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                {
                    copy.SetValue(CopyValue(copy.GetValue(i), map, engineType), i);
                }
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType && !engineType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    copy.Add(CopyValue(item, map, engineType));
                }
                return copy;
            }
            // Any other reference value, such as an instance of a Serializable class, is shared
            // between source and copy, unlike Unity, which gives the copy its own instance.
            return value;
        }
    }
}
