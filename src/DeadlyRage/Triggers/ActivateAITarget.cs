/*
 * Chooses whether an AI activation targets one person or a group.
 */
namespace TorvaRio.DeadlyRage.Triggers
{
    public enum ActivateAITarget
    {
        Person,
        Group
    }
}
