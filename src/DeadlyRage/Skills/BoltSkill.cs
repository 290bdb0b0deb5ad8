/*
 * Casts a projectile skill as a phase machine driven by OnUpdate. Phase 1 locks interruption,
 * plays the cast animation and spends fury. Phase 2 waits for the spawn time, grants fury and
 * launches an arrow effect offset from the caster. Phase 3 waits out the full duration and then
 * sets the phase to -1. All arrow numbers come from serialized fields, and damage, heal and
 * explosion damage are scaled from the caster's Damage at spawn time. IsCastConditionTrue checks
 * the same _costFury that phase 1 subtracts, and two public methods let other code raise the
 * arrow's damage percentage and speed.
 */
using UnityEngine;
using TorvaRio.DeadlyRage.Combat;
using TorvaRio.DeadlyRage.Effects;
using TorvaRio.Utilities;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.Skills {
    [CreateAssetMenu(fileName = "BoltSkill", menuName = "Data/Skill/BoltSkill")]
    public class BoltSkill : Skill {
        [FormerlySerializedAs("duration")]
        [SerializeField] private float _duration;
        [FormerlySerializedAs("interruptTime")]
        [SerializeField] private float _interruptTime;
        [FormerlySerializedAs("arrowSpawnTime")]
        [SerializeField] private float _arrowSpawnTime;
        [FormerlySerializedAs("arrowSpawnPosition")]
        [SerializeField] private float _arrowSpawnPosition;
        [FormerlySerializedAs("arrowWidth")]
        [SerializeField] private float _arrowWidth;
        [FormerlySerializedAs("arrowSpeed")]
        [SerializeField] private float _arrowSpeed;
        [FormerlySerializedAs("arrowDuration")]
        [SerializeField] private float _arrowDuration;
        [FormerlySerializedAs("arrowDamagePct")]
        [SerializeField] private float _arrowDamagePct;
        [FormerlySerializedAs("arrowDamageHpPct")]
        [SerializeField] private float _arrowDamageHpPct;
        [FormerlySerializedAs("arrowHealPct")]
        [SerializeField] private float _arrowHealPct;
        [FormerlySerializedAs("arrowAttachEffect")]
        [SerializeField] private Effect _arrowAttachEffect;
        [FormerlySerializedAs("arrowAttachEffectDuration")]
        [SerializeField] private float _arrowAttachEffectDuration;
        [FormerlySerializedAs("arrowPushDistance")]
        [SerializeField] private float _arrowPushDistance;
        [FormerlySerializedAs("arrowPushDuration")]
        [SerializeField] private float _arrowPushDuration;
        [FormerlySerializedAs("arrowExplosionTime")]
        [SerializeField] private float _arrowExplosionTime;
        [FormerlySerializedAs("arrowExplosionOnHit")]
        [SerializeField] private bool _arrowExplosionOnHit;
        [FormerlySerializedAs("arrowExplosionRange")]
        [SerializeField] private float _arrowExplosionRange;
        [FormerlySerializedAs("arrowExplosionDamagePct")]
        [SerializeField] private float _arrowExplosionDamagePct;
        [FormerlySerializedAs("arrowExplosionPushDistance")]
        [SerializeField] private float _arrowExplosionPushDistance;
        [FormerlySerializedAs("arrowExplosionPushDuration")]
        [SerializeField] private float _arrowExplosionPushDuration;
        [FormerlySerializedAs("arrowAnimationObject")]
        [SerializeField] private AnimationObject _arrowAnimationObject;
        [FormerlySerializedAs("costFury")]
        [SerializeField] private int _costFury;
        [FormerlySerializedAs("addFury")]
        [SerializeField] private int _addFury;
        [FormerlySerializedAs("animationName")]
        [SerializeField] private string _animationName;
        
        protected override void OnUpdate(float deltaTime) {
            switch (_phase) {
                // Runs in a single update and leaves the phase at 2, so these setup steps happen
                // once per cast.
                case 1:
                    IsInterruptible = false;
                    // CanInterruptProcess receives _interruptTime; the skill itself only sets
                    // IsInterruptible to false here.
                    AddProcess(new CanInterruptProcess(this, _interruptTime));
                    _source.View.SetAnimation(_animationName, false);
                    // Fury is spent at cast start, before the arrow exists, and nothing in this
                    // class gives it back if the cast stops early.
                    _source.ChangeFury(-_costFury);
                    _phase++;
                    break;
                case 2:
                    // The arrow spawns on the first update where _totalTime has reached
                    // _arrowSpawnTime, and the phase then advances so it spawns only once.
                    if (_totalTime >= _arrowSpawnTime) {
                        if (_addFury != 0) {
                            _source.ChangeFury(_addFury);
                        }
                        // Example: with the caster at x = 10, _arrowSpawnPosition = 1.5 and
                        // GetInt() returning -1, the container is placed at x = 8.5 on the
                        // caster's y.
                        var effectContainer = EffectContainer.Create("ArrowEffect", new Vector2(_source.Position.x + _arrowSpawnPosition * _source.Direction.GetInt(), _source.Position.y));
                        var arrowEffect = ArrowEffect.Create(_arrowDuration, new ArrowEffectInitData {
                            width = _arrowWidth,
                            speed = _arrowSpeed * _source.Direction.GetInt(),
                            damage = _source.Damage.GetPercentInt(_arrowDamagePct),
                            damageHpPct = _arrowDamageHpPct,
                            heal = _source.Damage.GetPercentInt(_arrowHealPct),
                            pushDuration = _arrowPushDuration,
                            pushDistance = _arrowPushDistance,
                            explosionOnHit = _arrowExplosionOnHit,
                            explosionTime = _arrowExplosionTime,
                            explosionRange = _arrowExplosionRange,
                            explosionDamage = _source.Damage.GetPercentInt(_arrowExplosionDamagePct),
                            explosionPushDistance = _arrowExplosionPushDistance,
                            explosionPushDuration = _arrowExplosionPushDuration,
                            animationObject = _arrowAnimationObject,
                            attachEffect = _arrowAttachEffect,
                            attachEffectDuration = _arrowAttachEffectDuration,
                            explosionTargetType = ArrowTargetType.EnemyGroup
                        });
                        // The arrow is attached to the new container, not to the caster, together
                        // with this cast's ActionInfo.
                        effectContainer.AttachEffect(arrowEffect, ActionInfo);
                        _phase++;
                    }
                    break;
                case 3:
                    // Phase 3 only waits. Phase -1 matches no case, so later updates do nothing
                    // here.
                    if (_totalTime >= _duration) {
                        _phase = -1;
                    }
                    break;
            }
        }
        
        /// <summary>
        /// Adds to this skill object's serialized field, so calls accumulate and apply to every
        /// arrow spawned afterwards; for example, 100 plus two calls of 25 gives 150.
        /// </summary>
        public void ChangeArrowDamagePct(float value) {
            _arrowDamagePct += value;
        }
        
        /// <summary>
        /// Also additive and accumulating; the direction factor is applied to the stored value only
        /// at spawn time.
        /// </summary>
        public void ChangeArrowSpeed(float value) {
            _arrowSpeed += value;
        }
        
        public override bool IsCastConditionTrue() {
            return _source.Fury >= _costFury;
        }

        public override int GetCostFury() {
            return _costFury;
        }
    }
}
