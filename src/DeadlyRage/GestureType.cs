namespace TorvaRio.DeadlyRage
{
    /// <summary>
    /// What a finger (or several) drew on the screen; MultiSwipeDown is a swipe down with two or
    /// more fingers together.
    /// </summary>
    public enum GestureType
    {
        Tap,
        SwipeLeft,
        SwipeRight,
        SwipeUp,
        SwipeDown,
        MultiSwipeDown
    }
}
