// Stand-in for UnityEngine.Component and UnityEngine.Behaviour (Unity engine): a part of a GameObject.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject gameObjectField;

        public GameObject gameObject
        {
            get { return gameObjectField; }
        }

        public Transform transform
        {
            get { return gameObjectField?.transform; }
        }

        public override string name
        {
            get { return gameObjectField?.name; }
            set { gameObjectField.name = value; }
        }

        public string tag
        {
            get { return gameObjectField.tag; }
            set { gameObjectField.tag = value; }
        }

        public bool CompareTag(string tag)
        {
            return gameObjectField.tag == tag;
        }

        public T GetComponent<T>()
        {
            return gameObjectField.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return gameObjectField.GetComponent(type);
        }

        public Component GetComponent(string type)
        {
            return gameObjectField.GetComponent(type);
        }

        public T[] GetComponents<T>()
        {
            return gameObjectField.GetComponents<T>();
        }

        public Component[] GetComponents(Type type)
        {
            return gameObjectField.GetComponents(type);
        }

        public T GetComponentInChildren<T>()
        {
            return gameObjectField.GetComponentInChildren<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return gameObjectField.GetComponentInChildren<T>(includeInactive);
        }

        public Component GetComponentInChildren(Type type)
        {
            return gameObjectField.GetComponentInChildren(type);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return gameObjectField.GetComponentsInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return gameObjectField.GetComponentsInChildren<T>(includeInactive);
        }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> result)
        {
            gameObjectField.GetComponentsInChildren(includeInactive, result);
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            return gameObjectField.GetComponentsInChildren(type, includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return gameObjectField.GetComponentInParent<T>();
        }

        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            return gameObjectField.GetComponentsInParent<T>(includeInactive);
        }

        public void SendMessage(string methodName)
        {
            gameObjectField.SendMessage(methodName);
        }

        public void SendMessage(string methodName, object value)
        {
            gameObjectField.SendMessage(methodName, value);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            gameObjectField.SendMessage(methodName, value, options);
        }

        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            gameObjectField.BroadcastMessage(methodName, value, options);
        }
    }

    public class Behaviour : Component
    {
        internal bool enabledField = true;

        public bool enabled
        {
            get { return enabledField; }
            set
            {
                if (value == enabledField)
                {
                    return;
                }
                enabledField = value;
                if (this is MonoBehaviour b && gameObjectField != null && gameObjectField.activeInHierarchy && !gameObjectField.IsAsset && UnityStandIn.PlayerLoop.IsLive(gameObjectField))
                {
                    if (value)
                    {
                        UnityStandIn.PlayerLoop.Wake(b);
                    }
                    else
                    {
                        UnityStandIn.PlayerLoop.Sleep(b);
                    }
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return enabledField && gameObjectField != null && gameObjectField.activeInHierarchy; }
        }
    }
}
