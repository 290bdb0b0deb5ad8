/*
 * Fires one configured arrow after a wind-up and charges fury when the cast starts. The first
 * update starts the animation, takes _costFury from the source and starts a CanInterruptProcess.
 * Once _totalTime reaches _arrowSpawnTime, an ArrowEffect built from the serialized arrow settings
 * is attached to a new EffectContainer placed ahead of the source, and the skill then waits out
 * _duration. IsCastConditionTrue and GetCostFury both read _costFury, so the cast check and the
 * deduction stay in step.
 */
using TorvaRio.DeadlyRage.Combat;
using TorvaRio.DeadlyRage.Effects;
using TorvaRio.Utilities;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.Skills
{
    [CreateAssetMenu(fileName = "ArcherSkill", menuName = "Data/Skill/ArcherSkill")]
    public class ArcherSkill : Skill
    {
        [FormerlySerializedAs("duration")] [SerializeField] private float _duration;
        [FormerlySerializedAs("interruptTime")] [SerializeField] private float _interruptTime;
        [FormerlySerializedAs("arrowSpawnTime")] [SerializeField] private float _arrowSpawnTime;
        [FormerlySerializedAs("arrowSpawnPosition")] [SerializeField] private float _arrowSpawnPosition;
        [FormerlySerializedAs("arrowWidth")] [SerializeField] private float _arrowWidth;
        [FormerlySerializedAs("arrowMoveDistance")] [SerializeField] private float _arrowMoveDistance;
        [FormerlySerializedAs("arrowMoveDuration")] [SerializeField] private float _arrowMoveDuration;
        [FormerlySerializedAs("arrowDamagePct")] [SerializeField] private float _arrowDamagePct;
        [FormerlySerializedAs("arrowDamageHpPct")] [SerializeField] private float _arrowDamageHpPct;
        [FormerlySerializedAs("arrowHealPct")] [SerializeField] private float _arrowHealPct;
        [FormerlySerializedAs("arrowAttachEffect")] [SerializeField] private Effect _arrowAttachEffect;
        [FormerlySerializedAs("arrowAttachEffectDuration")] [SerializeField] private float _arrowAttachEffectDuration;
        [FormerlySerializedAs("arrowPushDistance")] [SerializeField] private float _arrowPushDistance;
        [FormerlySerializedAs("arrowPushDuration")] [SerializeField] private float _arrowPushDuration;
        [FormerlySerializedAs("arrowExplosionDuration")] [SerializeField] private float _arrowExplosionDuration;
        [FormerlySerializedAs("arrowExplosionOnHit")] [SerializeField] private bool _arrowExplosionOnHit;
        [FormerlySerializedAs("arrowExplosionRange")] [SerializeField] private float _arrowExplosionRange;
        [FormerlySerializedAs("arrowExplosionDamagePct")] [SerializeField] private float _arrowExplosionDamagePct;
        [FormerlySerializedAs("arrowExplosionPushDistance")] [SerializeField] private float _arrowExplosionPushDistance;
        [FormerlySerializedAs("arrowExplosionPushDuration")] [SerializeField] private float _arrowExplosionPushDuration;
        [FormerlySerializedAs("arrowAnimationObject")] [SerializeField] private Combat.AnimationObject _arrowAnimationObject;
        [FormerlySerializedAs("costFury")] [SerializeField] private int _costFury;
        [FormerlySerializedAs("addFury")] [SerializeField] private int _addFury;
        [FormerlySerializedAs("animationName")] [SerializeField] private string _animationName;

        protected override void OnUpdate(float deltaTime)
        {
            switch (_phase)
            {
                    case 1:
                        IsInterruptible = false;
                        AddProcess(new CanInterruptProcess(this, _interruptTime));
                        _source.View.SetAnimation(_animationName);
                        // Fury is taken here, before the arrow spawns, so a cast that ends before
                        // _arrowSpawnTime has already paid. IsCastConditionTrue is the check that
                        // the source held at least this much.
                        _source.ChangeFury(-_costFury);
                        _phase++;
                        break;
                    case 2:
                        if (_totalTime >= _arrowSpawnTime)
                        {
                            // A zero _addFury skips the call. Any other value is gained at the
                            // moment the arrow appears.
                            if (_addFury != 0)
                                _source.ChangeFury(_addFury);
                            // The spawn x is offset by _arrowSpawnPosition times
                            // Direction.GetInt(), and y is unchanged. For example, at x 5 with an
                            // offset of 1.5 and GetInt() of -1, the container sits at x 3.5.
                            var containerEffect = EffectContainer.Create(
                                "ArrowEffect",
                                new Vector2(_source.Position.x + _arrowSpawnPosition * _source.Direction.GetInt(),
                                _source.Position.y));
                            // The lifetime is the flight plus the explosion window, and
                            // explosionTime is set to the flight length: 0.5 s of flight and 0.3 s
                            // of explosion give 0.8. Speed is distance over flight time, signed by
                            // Direction.GetInt(), so 6 units over 0.5 s gives 12, or -12 when
                            // GetInt() is -1. A zero move duration makes the float division give
                            // infinity or NaN instead of throwing.
                            var effect = ArrowEffect.Create(_arrowMoveDuration + _arrowExplosionDuration,
                                new ArrowEffectInitData()
                                {
                                    width = _arrowWidth,
                                    speed = _arrowMoveDistance / _arrowMoveDuration * _source.Direction.GetInt(),
                                    damage = _source.Damage.GetPercentInt(_arrowDamagePct),
                                    damageHpPct = _arrowDamageHpPct,
                                    heal = _source.Damage.GetPercentInt(_arrowHealPct),
                                    pushDuration = _arrowPushDuration,
                                    pushDistance = _arrowPushDistance,
                                    explosionOnHit = _arrowExplosionOnHit,
                                    explosionTime = _arrowMoveDuration,
                                    explosionRange = _arrowExplosionRange,
                                    explosionDamage = _source.Damage.GetPercentInt(_arrowExplosionDamagePct),
                                    explosionPushDistance = _arrowExplosionPushDistance,
                                    explosionPushDuration = _arrowExplosionPushDuration,
                                    animationObject = _arrowAnimationObject,
                                    attachEffect = _arrowAttachEffect,
                                    attachEffectDuration = _arrowAttachEffectDuration,
                                    explosionTargetType = ArrowTargetType.Enemy
                                });
                            // Damage, heal and explosion damage were turned into ints from the
                            // source's current Damage when the init data was built, so the arrow
                            // keeps those amounts if Damage changes later. damageHpPct is passed
                            // on as the raw percentage.
                            containerEffect.AttachEffect(effect,ActionInfo);
                            // Advancing here fires exactly one arrow per cast. Without it, every
                            // update past _arrowSpawnTime would spawn another.
                            _phase++;
                        }
                        break;
                    case 3:
                        if (_totalTime >= _duration) _phase = -1;
                        break;
            }
        }

        /// <summary>
        /// For example, fury 30 against a cost of 30 passes, and 29 fails.
        /// </summary>
        public override bool IsCastConditionTrue()
        {
            return _source.Fury >= _costFury;
        }

        public override int GetCostFury()
        {
            return _costFury;
        }
    }
}
