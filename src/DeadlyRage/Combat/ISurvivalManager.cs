/*
 * Exposes only the current wave number of a survival fight, as a read-only int.
 */
namespace TorvaRio.DeadlyRage.Combat
{
    public interface ISurvivalManager
    {
        int Wave { get; }
    }
}
