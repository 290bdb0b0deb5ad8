/*
 * Picks whether an attack effect acts on its target or on enemies.
 */
namespace TorvaRio.DeadlyRage.Effects
{
    public enum AttackEffectTargetType
    {
        Target,
        Enemies
    }
}
