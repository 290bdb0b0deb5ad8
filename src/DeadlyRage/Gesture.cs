namespace TorvaRio.DeadlyRage
{
    /// <summary>
    /// One recognised gesture, raised by GestureDetector.OnGesture.
    /// </summary>
    public struct Gesture
    {
        public GestureType type;
    }
}
