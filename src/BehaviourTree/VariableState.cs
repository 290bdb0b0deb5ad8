/*
 * Four states for a variable slot. None is 0, so it is the default.
 */
namespace TorvaRio.BehaviourTree
{
    public enum VariableState
    {
        None,
        Constant,
        Variable,
        Function
    }
}
