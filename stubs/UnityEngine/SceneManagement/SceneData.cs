// Stand-in engine internals for UnityEngine.SceneManagement: the record behind a Scene handle.
namespace UnityEngine.SceneManagement
{
    internal sealed class SceneData
    {
        internal int Handle;
        internal string Name;
        internal bool IsLoaded;

        // False while the scene's builder runs: its objects get Awake/OnEnable once it is done.
        internal bool Ready;
    }
}
