// Stand-in for UnityEngine.MonoBehaviour (Unity engine): a script whose messages the player loop calls by name, with coroutines and Invoke.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;

        internal bool onEnableCalled;

        internal bool started;

        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        internal readonly List<UnityStandIn.PlayerLoop.Invocation> invocations = new List<UnityStandIn.PlayerLoop.Invocation>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObjectField.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(this, routine, null);
            coroutines.Add(c);
            c.Advance();
            return c;
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            IEnumerator routine = UnityStandIn.PlayerLoop.CallMethod(this, methodName, value, out bool found) as IEnumerator;
            if (!found || routine == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            Coroutine c = StartCoroutine(routine);
            if (c != null)
            {
                c.methodName = methodName;
            }
            return c;
        }

        public void StopCoroutine(Coroutine routine)
        {
            routine?.Stop();
        }

        // Stops every coroutine started by that method name, as Unity does.
        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.methodName == methodName)
                {
                    c.Stop();
                }
            }
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                c.Stop();
            }
        }

        public void Invoke(string methodName, float time)
        {
            invocations.Add(new UnityStandIn.PlayerLoop.Invocation(methodName, Time.time + time, -1f));
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            invocations.Add(new UnityStandIn.PlayerLoop.Invocation(methodName, Time.time + time, repeatRate));
        }

        public void CancelInvoke()
        {
            invocations.Clear();
        }

        public void CancelInvoke(string methodName)
        {
            invocations.RemoveAll(i => i.methodName == methodName);
        }
    }
}
