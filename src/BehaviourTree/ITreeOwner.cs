namespace TorvaRio.BehaviourTree
{
    /// <summary>
    /// The host of a tree: its object and the lookup of named variables.
    /// </summary>
    public interface ITreeOwner
    {
        BehaviourTreeData TreeData { get; }

        UnityEngine.Object UnityObject { get; }

        T GetVariable<T>(string name) where T : class, Variable;
    }
}
