namespace TorvaRio.Utilities
{
    /// <summary>
    /// An integer that its owner keeps changing and holders read through IInteger.
    /// </summary>
    public class IntWrapper : IInteger
    {
        public int Value { get; set; }

        public IntWrapper(int value)
        {
            Value = value;
        }
    }
}
