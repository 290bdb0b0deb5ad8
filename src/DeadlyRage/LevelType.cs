/*
 * The level kind, which chooses the LevelData fields the inspector shows.
 */
namespace TorvaRio.DeadlyRage
{
    public enum LevelType
    {
        Story,
        Quest,
        Survival
    }
}
