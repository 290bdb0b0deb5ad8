/*
 * Chooses the back button's role: pause, close, or off.
 */
namespace TorvaRio.DeadlyRage.UI
{
    public enum BackButtonType
    {
        Pause,
        Close,
        Off
    }
}
