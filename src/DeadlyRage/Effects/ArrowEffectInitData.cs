/*
 * Bundles every setting of an arrow effect. These are its animation, width and speed, and what a
 * hit does: flat or hp-percentage damage, heal, push, and an attached effect with a duration. A
 * second group sets an optional explosion with its own target type, trigger on hit or after a
 * time, range, damage, push, and attached effect with a duration and a Vector2 power.
 */
using TorvaRio.DeadlyRage.Combat;
using UnityEngine;

namespace TorvaRio.DeadlyRage.Effects
{
    public struct ArrowEffectInitData
    {
        public AnimationObject animationObject;
        public float width;
        public float speed;

        public int damage;
        public float damageHpPct;
        public int heal;
        public float pushDistance;
        public float pushDuration;
        public Effect attachEffect;
        public float attachEffectDuration;

        public ArrowTargetType explosionTargetType;
        public bool explosionOnHit;
        public float explosionTime;
        public float explosionRange;
        public int explosionDamage;
        public float explosionPushDistance;
        public float explosionPushDuration;

        public Effect explosionAttachEffect;
        public float explosionAttachEffectDuration;
        public Vector2 explosionAttachEffectPower;
    }
}
