/*
 * Operations that nodes apply to boolean and numeric variables, and the two ways booleans are
 * compared.
 */
namespace TorvaRio.BehaviourTree
{
    public enum BoolVariableOperationType
    {
        Set,
        And,
        Or,
        Inverse,
        Swap
    }

    public enum NumberOperationType
    {
        Add,
        Subtract,
        Multiply,
        Divide
    }

    public enum VariableOperationType
    {
        Set,
        Add,
        Subtract,
        Swap
    }

    public enum BoolCompareType
    {
        Equals,
        NotEquals
    }
}
