/*
 * Lists tutorial actions; its only member is SetItemType.
 */
namespace TorvaRio.DeadlyRage.Triggers
{
    public enum TutorialActionType
    {
        SetItemType
    }
}
