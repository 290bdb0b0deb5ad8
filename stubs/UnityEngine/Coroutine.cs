// Stand-in for Unity's UnityEngine.Coroutine: a running coroutine (a stack of nested iterators) and what it waits for.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour Owner;
        internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
        internal object Waiting;
        internal float ResumeAt;
        internal int AdvancedFrame = -1;
        internal bool Done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Owner = owner;
            Stack.Push(routine);
        }
    }
}
