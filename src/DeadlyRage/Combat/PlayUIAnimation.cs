/*
 * Names a UI animation and the integer track it plays on.
 */
namespace TorvaRio.DeadlyRage.Combat
{
    public struct PlayUIAnimation
    {
        public string animationName;
        public int track;
    }
}
