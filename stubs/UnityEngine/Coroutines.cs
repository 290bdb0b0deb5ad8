// Stand-in engine internals (no Unity counterpart): runs MonoBehaviour coroutines and what they yield.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Coroutines
    {
        private const float Epsilon = 1e-4f;
        private static readonly List<Coroutine> s_running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine(owner, routine);
            s_running.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        // Stops all of the owner's coroutines.
        internal static void Stop(MonoBehaviour owner)
        {
            foreach (Coroutine c in s_running)
            {
                if (ReferenceEquals(c.Owner, owner))
                {
                    c.Done = true;
                }
            }
        }

        // Resumes every coroutine whose wait is over: the frame's pass after Update, or the end-of-frame pass.
        internal static void Tick(bool endOfFrame)
        {
            foreach (Coroutine c in s_running.ToArray())
            {
                if (!c.Done && (c.Owner._destroyed || !c.Owner.gameObject.activeInHierarchy))
                {
                    c.Done = true;
                }
                if (!c.Done && IsDue(c, endOfFrame))
                {
                    Advance(c);
                }
            }
            s_running.RemoveAll(c => c.Done);
        }

        // A coroutine waiting for another one goes on in the frame that one finished, as in Unity.
        private static void ResumeWaiters(Coroutine finished)
        {
            foreach (Coroutine c in s_running.ToArray())
            {
                if (!c.Done && ReferenceEquals(c.Waiting, finished))
                {
                    Advance(c);
                }
            }
        }

        private static bool IsDue(Coroutine c, bool endOfFrame)
        {
            object waiting = c.Waiting;
            if (endOfFrame || waiting is WaitForEndOfFrame)
            {
                return endOfFrame && waiting is WaitForEndOfFrame;
            }
            if (c.AdvancedFrame == Time.frameCount)
            {
                return false;
            }
            switch (waiting)
            {
                case WaitForSeconds _:
                    return Time.time >= c.ResumeAt - Epsilon;
                case AsyncOperation operation:
                    return operation.isDone;
                case Coroutine other:
                    return other.Done;
                default:
                    return true;
            }
        }

        private static void Advance(Coroutine c)
        {
            c.AdvancedFrame = Time.frameCount;
            c.Waiting = null;
            while (!c.Done)
            {
                IEnumerator top = c.Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e, c.Owner);
                    c.Done = true;
                    break;
                }
                if (!more)
                {
                    c.Stack.Pop();
                    c.Done = c.Stack.Count == 0;
                    continue;
                }
                object yielded = top.Current;
                if (yielded is IEnumerator nested)
                {
                    c.Stack.Push(nested);
                    continue;
                }
                c.Waiting = yielded;
                if (yielded is WaitForSeconds seconds)
                {
                    c.ResumeAt = Time.time + seconds.Seconds;
                }
                return;
            }
            ResumeWaiters(c);
        }

        internal static void Reset() => s_running.Clear();
    }
}
