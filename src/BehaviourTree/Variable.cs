namespace TorvaRio.BehaviourTree
{
    /// <summary>
    /// Non-generic handle of a named variable held in a VariablesStorage.
    /// </summary>
    public interface Variable
    {
        string Name { get; }
    }
}
