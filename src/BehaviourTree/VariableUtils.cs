/*
 * Formats a generic variable, returning "null" instead of calling ToPrettyString when the variable
 * is missing.
 */
namespace TorvaRio.BehaviourTree
{
    public static class VariableUtils
    {
        public static string ToPrettyString<T, S>(GenericVar<T, S> variable)
                    where S : GenericVar<T, S>, new()
        {
            return variable != null ? variable.ToPrettyString() : "null";
        }
    }
}
