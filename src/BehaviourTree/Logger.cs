namespace TorvaRio.BehaviourTree
{
    /// <summary>
    /// Log output of the tree nodes, handed on to the engine's console.
    /// </summary>
    public static class Logger
    {
        public static void Log(string message, UnityEngine.Object context = null)
        {
            UnityEngine.Debug.Log(message, context);
        }

        public static void LogWarning(string message, UnityEngine.Object context = null)
        {
            UnityEngine.Debug.LogWarning(message, context);
        }

        public static void LogError(string message, UnityEngine.Object context = null)
        {
            UnityEngine.Debug.LogError(message, context);
        }
    }
}
