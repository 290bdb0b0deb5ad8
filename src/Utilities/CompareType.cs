/*
 * Lists comparison operators: greater, greater or equal, less, less or equal, and equal.
 */
namespace TorvaRio.Utilities
{
    public enum CompareType
    {
        More,
        MoreAndEquals,
        Less,
        LessAndEquals,
        Equals
    }
}
