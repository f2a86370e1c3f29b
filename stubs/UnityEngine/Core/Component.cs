// Stand-in for UnityEngine.Component and UnityEngine.Behaviour (Unity engine): a part of a GameObject.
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

        public T GetComponent<T>()
        {
            return gameObjectField.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return gameObjectField.GetComponents<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObjectField.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return gameObjectField.GetComponentsInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return gameObjectField.GetComponentsInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return gameObjectField.GetComponentInParent<T>();
        }

        public void SendMessage(string methodName, object value)
        {
            gameObjectField.SendMessage(methodName, value);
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
