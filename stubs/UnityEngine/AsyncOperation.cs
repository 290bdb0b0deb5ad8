// Stand-in for Unity's UnityEngine.AsyncOperation: a scene load/unload finished by a later frame.
namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public float progress { get; internal set; }

        public bool isDone { get; private set; }

        public bool allowSceneActivation { get; set; } = true;

        internal void Finish()
        {
            progress = 1f;
            isDone = true;
        }
    }
}
