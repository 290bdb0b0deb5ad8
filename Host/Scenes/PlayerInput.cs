// The host's input module: runs a command's clicks and calls inside a frame (in its Update), as Unity's event system does,
// so scene loads they start follow on a later frame.
using System;
using UnityEngine;

namespace Host
{
    public class PlayerInput : MonoBehaviour
    {
        public static Action Pending;
        public static Exception Error;

        private void Update()
        {
            Action action = Pending;
            Pending = null;
            try
            {
                action?.Invoke();
            }
            catch (Exception e)
            {
                Error = e;
            }
        }
    }
}
