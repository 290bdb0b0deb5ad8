/*
 * Gives the animation name, the loop flag and the EffectPersonState that an effect puts on a
 * person.
 */
namespace TorvaRio.DeadlyRage.Effects
{
    public interface IStateEffect
    {
        string StateAnimation { get; }
        TorvaRio.DeadlyRage.Combat.EffectPersonState State { get; }
        bool StateAnimationLoop { get; }
    }
}
