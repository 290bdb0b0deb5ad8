/*
 * Carries one float time value for a timer display.
 */
namespace TorvaRio.DeadlyRage.Combat
{
    public struct ShowTimerEventData
    {
        public float time;
    }
}
