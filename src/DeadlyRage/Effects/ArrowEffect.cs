/*
 * Moves a projectile along the container and resolves what it touches and where it ends. Create
 * copies ArrowEffectInitData into the fields, and OnAttach sets the container speed, the sprite
 * facing and the explosion time. Each phase-0 update first runs ApplyMoveImpact, which damages,
 * pushes and affects enemies overlapping the body and heals overlapping allies, recording each Id
 * so a person is handled once. Once _totalTime reaches explosionTime, the arrow plays its Destroy
 * motion, runs ApplyExplosion on its targets, stops and moves to phase 1. With explosionOnHit,
 * ApplyMoveImpact ends the flight early by raising _totalTime to explosionTime.
 */
using System;
using System.Collections.Generic;
using TorvaRio.DeadlyRage.Combat;
using TorvaRio.Utilities;
using UnityEngine;

namespace TorvaRio.DeadlyRage.Effects
{
    public class ArrowEffect : Effect
    {
        #region Fields

        /// <summary>
        /// Full body width; the code uses width / 2 as the reach around the container X.
        /// </summary>
        [SerializeField] private float width;

        /// <summary>
        /// Signed: a negative value moves left and flips the sprite.
        /// </summary>
        [SerializeField] private float speed;

        [SerializeField] private int damage;
        
        [SerializeField] private float damageHpPct;

        [SerializeField] private int heal;
        
        [SerializeField] private Effect attachEffect;

        [SerializeField] private float attachEffectDuration;

        [SerializeField] private float pushDistance;

        [SerializeField] private float pushDuration;

        [SerializeField] private ArrowTargetType explosionTargetType;
        
        [SerializeField] private bool explosionOnHit;

        [SerializeField] private float explosionTime;

        [SerializeField] private float explosionRange;

        [SerializeField] private int explosionDamage;

        [SerializeField] private float explosionPushDistance;

        [SerializeField] private float explosionPushDuration;

        [SerializeField] private Effect explosionAttachEffect;

        [SerializeField] private float explosionAttachEffectDuration;

        /// <summary>
        /// Bounds of the random power drawn for each explosion copy.
        /// </summary>
        [SerializeField] private Vector2 explosionAttachEffectPower;

        private int _phase;

        private ITargetsManager _targetsManager;

        /// <summary>
        /// Ids already hit or healed during flight; enemies and allies share this list.
        /// </summary>
        private List<string> _impactedPersons;

        #endregion

        #region Methods

        public static ArrowEffect Create(float duration, ArrowEffectInitData data)
        {
            var retEffect = CreateInstance<ArrowEffect>();
            retEffect.Name = "ArrowEffect";
            retEffect.duration = duration;
            retEffect.animationObject = data.animationObject;
            retEffect.damage = data.damage;
            retEffect.damageHpPct = data.damageHpPct;
            retEffect.heal = data.heal;
            retEffect.width = data.width;
            retEffect.speed = data.speed;
            retEffect.pushDuration = data.pushDuration;
            retEffect.pushDistance = data.pushDistance;
            retEffect.attachEffect = data.attachEffect;
            retEffect.attachEffectDuration = data.attachEffectDuration;
            retEffect.explosionOnHit = data.explosionOnHit;
            retEffect.explosionTime = data.explosionTime;
            retEffect.explosionDamage = data.explosionDamage;
            retEffect.explosionRange = data.explosionRange;
            retEffect.explosionPushDistance = data.explosionPushDistance;
            retEffect.explosionPushDuration = data.explosionPushDuration;
            retEffect.explosionTargetType = data.explosionTargetType;
            retEffect.explosionAttachEffect = data.explosionAttachEffect;
            retEffect.explosionAttachEffectDuration = data.explosionAttachEffectDuration;
            retEffect.explosionAttachEffectPower = data.explosionAttachEffectPower;
            return retEffect;
        }

        protected override void OnAttach(Context context)
        {
            _targetsManager = context.Get<ITargetsManager>();
            _impactedPersons = new List<string>();
            animationObject.SkeletonAnimation.Skeleton.FlipX = speed < 0;
            _container.MoveSpeed = speed;
            // Zero means explode when the duration runs out.
            if (explosionTime == 0)
            {
                explosionTime = duration;
            }
        }

        protected override void OnUpdate(float deltaTime)
        {
            switch (_phase)
            {
                case 0:
                    // Runs before the time check, so a hit that raises _totalTime triggers the
                    // explosion in this same update.
                    ApplyMoveImpact();
                    if (_totalTime >= explosionTime)
                    {
                        // Plays whether or not the explosion has any payload.
                        animationObject.SetAnimation(MotionType.Destroy);
                        if (explosionDamage != 0 || explosionPushDuration != 0||
                            explosionAttachEffect != null)
                        {
                            ActionInfo action = new ActionInfo()
                            {
                                sourcePosition = _container.X,
                                sourceId = _sourceInfo.sourceId,
                                actionName = Name,
                                groupId = _sourceInfo.groupId
                            };
                            switch (explosionTargetType)
                            {
                                // EnemyGroup hits every enemy within explosionRange of the current
                                // X.
                                case ArrowTargetType.EnemyGroup:
                                    List<IPerson> targets = _targetsManager.GetEnemiesInZone(_container.X, explosionRange, action.groupId);
                                    foreach (var target in targets)
                                    {
                                        ApplyExplosion(target);
                                    }
                                break;
                                case ArrowTargetType.Enemy:
                                    // Enemy hits the single person GetEnemyInDirection returns.
                                    // The search starts half a width from the centre, against the
                                    // travel direction as scaled by GetInt, and reaches
                                    // explosionRange + width / 2, so it covers the body and the
                                    // range beyond it.
                                    Direction direction = _container.MoveSpeed >= 0 ? Direction.Right : Direction.Left;
                                    IPerson enemy = _targetsManager.GetEnemyInDirection(_container.X - width / 2 * direction.GetInt(), direction,
                                        explosionRange + width / 2, action.groupId);
                                    // This may be null when nothing is ahead; ApplyExplosion
                                    // ignores null.
                                    ApplyExplosion(enemy);
                                break;
                                default:
                                    throw new Exception("Not supported ArrowTargetType");
                            }
                        }
                        // Stopping the container and leaving phase 0 ends both movement and
                        // contact hits.
                        _container.MoveSpeed = 0;
                        _phase = 1;
                    }

                    break;
            }
        }

        /// <summary>
        /// Applies the explosion payload to one person, attributing each call to _sourceInfo.
        /// </summary>
        private void ApplyExplosion(IPerson person)
        {
            if (person == null)
                return;
            
            if (explosionDamage != 0)
            {
                person.ApplyDamage(explosionDamage, _sourceInfo);
            }
                            
            if (explosionPushDuration != 0)
            {
                // Pushes away from the explosion point: a distance of 3 over 0.5 gives speed 6,
                // negated for a person left of the container (x 8 against 10 gives -6); a person
                // exactly at the container X goes right.
                float speed = explosionPushDistance / explosionPushDuration * (person.Position.x - _container.X < 0 ? -1 : 1);
                person.AttachEffect(DropEffect.Create(explosionPushDuration, speed),_sourceInfo);
            }

            if (explosionAttachEffect != null)
            {
                // Each person gets its own copy with its own random power.
                Effect effect =
                    explosionAttachEffect.Copy(explosionAttachEffectDuration, 
                        UnityEngine.Random.Range(explosionAttachEffectPower.x, explosionAttachEffectPower.y));
                person.AttachEffect(effect, _sourceInfo);
            }
        }

        /// <summary>
        /// Handles contact for one update, using a single ActionInfo for every damage, push, effect
        /// and heal call made in it.
        /// </summary>
        private void ApplyMoveImpact()
        {
            ActionInfo action = new ActionInfo()
            {
                sourcePosition = _container.X,
                sourceId = _sourceInfo.sourceId,
                actionName = Name,
                groupId = _sourceInfo.groupId,
                healAnimation = true,
            };
            // Skips the enemy queries when the arrow carries nothing for enemies.
            if (damage != 0 || damageHpPct != 0|| pushDuration != 0 || explosionOnHit || attachEffect != null)
            {
                Direction direction = _container.MoveSpeed >= 0 ? Direction.Right : Direction.Left;
                // For an Enemy-type explosion on hit, any enemy ahead within range ends the flight
                // now; returning also skips this update's heal pass.
                if (explosionOnHit && explosionTargetType == ArrowTargetType.Enemy && _targetsManager.GetEnemyInDirection(_container.X - width / 2 * direction.GetInt(), direction,
                        explosionRange + width / 2, _sourceInfo.groupId) != null)
                {
                    _totalTime = explosionTime;
                    return;
                }
                
                List<IPerson> targets = _targetsManager.GetEnemiesInZone(_container.X, width / 2, action.groupId);
                // For an EnemyGroup explosion on hit, the explosion fires as soon as any enemy
                // overlaps the body, before any contact damage is dealt.
                if (explosionOnHit && explosionTargetType == ArrowTargetType.EnemyGroup && targets.Count > 0)
                {
                    _totalTime = explosionTime;
                    return;
                }
                
                foreach (var target in targets)
                {
                    if (!_impactedPersons.Contains(target.Id))
                    {
                        target.ApplyDamage(damage, action);
                        // The second hit is a percentage of the target's HpMax, taken from
                        // damageHpPct via GetPercentInt.
                        target.ApplyDamage(target.HpMax.GetPercentInt(damageHpPct), action);
                        if (pushDuration != 0)
                        {
                            // Contact push follows the arrow's travel direction, unlike the
                            // explosion push, which points away from the centre.
                            float speed = pushDistance / pushDuration * (_container.MoveSpeed < 0 ? -1 : 1);
                            target.AttachEffect(DropEffect.Create(pushDuration, speed), action);
                        }
                        if (attachEffect != null)
                        {
                            target.AttachEffect(attachEffect.Copy(attachEffectDuration, 0), action);
                        }
                        _impactedPersons.Add(target.Id);
                    }
                }
            }
            
            if (heal != 0)
            {
                // The heal pass runs even when the arrow carries nothing for enemies, and covers
                // allies of the source group within half the width.
                List<IPerson> targets = _targetsManager.GetPersonsInZone(_container.X, width / 2, _sourceInfo.groupId, PersonSelectType.Ally, null, true);
                foreach (var target in targets)
                {
                    if (!_impactedPersons.Contains(target.Id))
                    {
                        target.ApplyHeal(heal, action);
                        _impactedPersons.Add(target.Id);
                    }
                }
            }
        }

        protected override void OnDetach()
        {
        }

        #endregion
    }
}
