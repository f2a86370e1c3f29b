// Stand-in for Unity's coroutine types (Unity engine): Coroutine, the yield instructions and AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public void Reset()
        {
        }
    }

    /// <summary>
    /// Unity also has WaitWhile and WaitForSecondsRealtime; this stub has only WaitUntil.
    /// </summary>
    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return !predicate(); }
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        private bool done;

        public bool isDone
        {
            get { return done; }
        }

        /// <summary>
        /// A handler added after Finish has run is never called in this stub, whereas Unity calls a
        /// handler added after completion straight away.
        /// </summary>
        public event Action<AsyncOperation> completed;

        // Marks the operation finished, as the engine does when the work behind it ends.
        internal void Finish()
        {
            done = true;
            completed?.Invoke(this);
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        private readonly MonoBehaviour owner;

        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();

        internal readonly IEnumerator routine;

        internal string methodName;

        internal object waitingOn;

        internal float resumeAt;

        internal bool finished;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner;
            this.routine = routine;
            this.methodName = methodName;
            stack.Push(routine);
        }

        internal void Stop()
        {
            finished = true;
            owner.coroutines.Remove(this);
        }

        // Whether the instruction the coroutine waits on lets it go on in this phase of the frame.
        internal bool Ready(UnityStandIn.PlayerLoop.Phase phase)
        {
            switch (waitingOn)
            {
                case null:
                    return phase == UnityStandIn.PlayerLoop.Phase.Update;
                case WaitForSeconds _:
                    return phase == UnityStandIn.PlayerLoop.Phase.Update && Time.time >= resumeAt - 1e-5f;
                case WaitForFixedUpdate _:
                    return phase == UnityStandIn.PlayerLoop.Phase.FixedUpdate;
                case WaitForEndOfFrame _:
                    return phase == UnityStandIn.PlayerLoop.Phase.EndOfFrame;
                case Coroutine inner:
                    return phase == UnityStandIn.PlayerLoop.Phase.Update && inner.finished;
                case AsyncOperation op:
                    return phase == UnityStandIn.PlayerLoop.Phase.Update && op.isDone;
                case CustomYieldInstruction custom:
                    return phase == UnityStandIn.PlayerLoop.Phase.Update && !custom.keepWaiting;
                default:
                    return phase == UnityStandIn.PlayerLoop.Phase.Update;
            }
        }

        // Runs the coroutine to its next yield.
        internal void Advance()
        {
            while (!finished)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0)
                    {
                        Stop();
                        return;
                    }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested && !(current is CustomYieldInstruction))
                {
                    stack.Push(nested);
                    continue;
                }
                waitingOn = current;
                if (current is WaitForSeconds wait)
                {
                    resumeAt = Time.time + wait.seconds;
                }
                return;
            }
        }
    }
}
