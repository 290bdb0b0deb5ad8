// Stand-in for Unity's UnityEngine.AsyncOperation: a scene load/unload finished by a later frame.
using System;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public float progress { get; internal set; }

        public bool isDone { get; private set; }

        public bool allowSceneActivation { get; set; } = true;

        public event Action<AsyncOperation> completed;

        internal void Finish()
        {
            progress = 1f;
            isDone = true;
            completed?.Invoke(this);
        }
    }
}
