// Stand-in for Unity's UnityEngine.MonoBehaviour: a script component; the Engine sends it messages and runs its coroutines.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool Awoken;
        internal bool OnEnableCalled;
        internal bool Started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (gameObject != null && !gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutines.Start(this, routine);
        }

        public void StopAllCoroutines()
        {
            Coroutines.Stop(this);
        }
    }
}
