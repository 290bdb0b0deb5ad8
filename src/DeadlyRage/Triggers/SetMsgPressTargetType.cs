/*
 * Chooses whether the pressed target is a button or a toggle.
 */
namespace TorvaRio.DeadlyRage.Triggers
{
    public enum SetMsgPressTargetType
    {
        Button,
        Toggle
    }    
}
