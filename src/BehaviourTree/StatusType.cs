namespace TorvaRio.BehaviourTree
{
    /// <summary>
    /// Ready is 0, so a default Status is Ready.
    /// </summary>
    public enum StatusType
    {
        Ready,
        Success,
        Failure,
        Error,
        Running
    }
}
