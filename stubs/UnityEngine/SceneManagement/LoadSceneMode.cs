// Stand-in for Unity's UnityEngine.SceneManagement.LoadSceneMode: replace the open scenes or add to them.
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }
}
