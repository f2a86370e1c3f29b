// Stands in for Steamworks.NET's callback dispatch: queued results and callbacks, handed to the registered Callback<T> and waiting CallResult<T> on SteamAPI.RunCallbacks.
using System;
using System.Collections.Generic;

namespace Steamworks
{
    internal static class CallbackDispatcher
    {
        private static readonly Queue<Action> queue = new Queue<Action>();
        private static readonly List<object> callbacks = new List<object>();
        private static readonly List<object> waitingResults = new List<object>();
        private static ulong lastCallHandle;

        // Queues an asynchronous call: the work runs when RunCallbacks reaches it, and its result goes to the CallResult set on the returned handle.
        internal static SteamAPICall_t PostCallResult<T>(Func<T> complete, bool alsoAsCallback = false) where T : struct
        {
            ulong handle = ++lastCallHandle;
            queue.Enqueue(() =>
            {
                T result = complete();
                DeliverResult(handle, result);
                if (alsoAsCallback)
                {
                    DeliverCallback(result);
                }
            });
            return new SteamAPICall_t(handle);
        }

        // Queues a callback for every registered Callback<T>.
        internal static void PostCallback<T>(Func<T> complete) where T : struct
        {
            queue.Enqueue(() => DeliverCallback(complete()));
        }

        internal static void Register(object callback)
        {
            callbacks.Add(callback);
        }

        internal static void Wait(object callResult)
        {
            if (!waitingResults.Contains(callResult))
            {
                waitingResults.Add(callResult);
            }
        }

        internal static void StopWaiting(object callResult)
        {
            waitingResults.Remove(callResult);
        }

        // Delivers what was queued before this call; what the handlers queue waits for the next call, as in Steam.
        internal static void RunQueued()
        {
            int count = queue.Count;
            for (int i = 0; i < count && queue.Count > 0; i++)
            {
                queue.Dequeue()();
            }
        }

        internal static void ClearQueue()
        {
            queue.Clear();
        }

        internal static void Reset()
        {
            queue.Clear();
            callbacks.Clear();
            waitingResults.Clear();
            lastCallHandle = 0;
        }

        // A handler that belongs to a destroyed Unity object is dropped instead of called.
        internal static bool OwnerIsGone(Delegate handler)
        {
            return handler.Target is UnityEngine.Object owner && owner == null;
        }

        internal static void Invoke(Action call)
        {
            try
            {
                call();
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogException(e);
            }
        }

        private static void DeliverResult<T>(ulong handle, T result) where T : struct
        {
            foreach (object waiting in waitingResults.ToArray())
            {
                if (waiting is CallResult<T> callResult && callResult.Handle == handle)
                {
                    callResult.Complete(result);
                }
            }
        }

        private static void DeliverCallback<T>(T result) where T : struct
        {
            foreach (object registered in callbacks.ToArray())
            {
                if (registered is Callback<T> callback && !callback.Dispatch(result))
                {
                    callbacks.Remove(callback);
                }
            }
        }
    }
}
