/*
 * Runs a suicide charge as a phase state machine. Phase 1 makes the caster immortal and plays the
 * first animation. Phase 2 at _startMoveTime picks a target x and starts moving if it is beyond
 * _stopRange. Phase 3 stops on arrival or after the time needed to cover _maxRange. Phase 4 waits
 * _damageTime, damages those around and kills the caster, and phase 5 waits for _duration, then
 * clears immortality. Phases 4 and 5 measure time from _startExplosionTime, set when the move
 * stops, not from the cast start.
 */
using TorvaRio.DeadlyRage.Combat;
using TorvaRio.DeadlyRage.Effects;
using TorvaRio.Utilities;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.Skills
{
    [CreateAssetMenu(fileName = "SkeletonBomberExplodion", menuName = "Data/Skill/SkeletonBomberExplodion")]
    public class SkeletonBomberSkill : Skill
    {
        #region Fields

        [FormerlySerializedAs("duration")]
        [SerializeField] private float _duration;
        [FormerlySerializedAs("startMoveTime")]
        [SerializeField] private float _startMoveTime;
        [FormerlySerializedAs("damageTime")]
        [SerializeField] private float _damageTime;
        [FormerlySerializedAs("range")]
        [SerializeField] private float _range;
        [FormerlySerializedAs("moveSpeed")]
        [SerializeField] private float _moveSpeed;
        [FormerlySerializedAs("stopRange")]
        [SerializeField] private float _stopRange;
        [FormerlySerializedAs("maxRange")]
        [SerializeField] private float _maxRange;
        [FormerlySerializedAs("damagePct")]
        [SerializeField] private float _damagePct;
        [FormerlySerializedAs("cameraShake")]
        [SerializeField] private bool _cameraShake;
        [FormerlySerializedAs("animationNames")]
        [SerializeField] private string[] _animationNames;

        #endregion

        #region Fields

        private ITargetsManager _targetsManager;
        /// <summary>
        /// Null when no move is running; phase 3 takes null to mean the explosion can begin.
        /// </summary>
        private Effect _moveEffect;
        private float _targetPosition;
        private float _startExplosionTime;
        /// <summary>
        /// Caps the move time: _maxRange 6 and _moveSpeed 3 give 2, so a charge that never reaches
        /// its target stops after about _maxRange of travel.
        /// </summary>
        private float _maxMoveDuration;

        #endregion

        #region Methods

        protected override void OnInit(Context context)
        {
            _targetsManager = context.Get<ITargetsManager>();
        }

        protected override void OnUpdate(float deltaTime)
        {
            switch (_phase)
            {
                case 1:
                    // Uninterruptible and immortal from here until phase 5, which restores both.
                    IsInterruptible = false;
                    _source.SetImmortal(true);

                    _source.View.SetAnimation(_animationNames[0], true, 0);
                    _phase++;
                    break;
                case 2:
                    if (_totalTime >= _startMoveTime)
                    {
                        _targetPosition = GetTargetPosition();
                        _maxMoveDuration = _maxRange / _moveSpeed;

                        // When the target is already within _stopRange, no move is started and
                        // _moveEffect stays null, so phase 3 goes straight to the explosion.
                        if (_source.GetDistance(_targetPosition) > _stopRange)
                        {
                            // Moves at _moveSpeed in the facing direction, the same direction
                            // GetTargetPosition searches. Duration -1 leaves stopping to phase 3.
                            _moveEffect = MoveEffect.Create(-1, _moveSpeed * _source.Direction.GetInt());
                            _source.AttachEffect(_moveEffect, ActionInfo);
                            _source.View.SetAnimation(_animationNames[1], true, 0);
                        }
                        _phase++;
                    }
                    break;
                case 3:
                    if (_moveEffect != null)
                    {
                        // Stops at whichever comes first: arriving within _stopRange, or the
                        // effect's own TotalTime reaching _maxMoveDuration.
                        if (_source.GetDistance(_targetPosition) <= _stopRange || _moveEffect.TotalTime >= _maxMoveDuration)
                        {
                            _moveEffect.Dispel();
                            _moveEffect = null;
                        }
                    }

                    if (_moveEffect == null)
                    {
                        // Later phases count from this moment because the length of the move
                        // varies.
                        _startExplosionTime = _totalTime;
                        _source.View.SetAnimation(_animationNames[2], false, 0);
                        _phase++;
                    }
                    break;
                case 4:
                    if (_totalTime - _startExplosionTime >= _damageTime)
                    {
                        // Passing the bomber's own id as the last argument excludes the
                        // bomber itself from those damaged.
                        List<IPerson> persons = _targetsManager.GetPersonsInZone(_source.Position.x, _range, -1, PersonSelectType.Enemy, _source.Id);
                        int damage = MathUtils.GetPercentInt(_source.Damage, _damagePct);
                        foreach (IPerson person in persons)
                        {
                            person.ApplyDamage(damage, ActionInfo);
                        }

                        // The caster is made to die right after dealing damage, while its
                        // immortality is lifted only in phase 5.
                        _source.Suicide();
                        if (_cameraShake)
                        {
                            _eventManager.TriggerEvent<CameraShakingEvent>();
                        }
                        _phase++;
                    }
                    break;
                case 5:
                    // Also counted from the explosion start, so phase 5 only waits if _duration
                    // exceeds _damageTime.
                    if (_totalTime - _startExplosionTime >= _duration)
                    {
                        _source.SetImmortal(false);

                        IsInterruptible = true;
                        _phase = -1;
                    }
                    break;
            }
        }

        private float GetTargetPosition()
        {
            // The very large range makes the search for an enemy ahead effectively unlimited; the
            // result is then capped by _maxRange below.
            IPerson target = _targetsManager.GetEnemyInDirection(_source.Position.x, _source.Direction, 1000000f, _source.GroupId);
            if (target != null)
            {
                float distance = _source.GetDistanceToward(target.Position.x);
                // A target whose GetDistanceToward is negative or above _maxRange is not used, and
                // the fallback point applies.
                if (distance >= 0 && distance <= _maxRange)
                {
                    return target.Position.x;
                }
            }
            // The fallback point is _maxRange ahead: from x 2, with GetInt -1 and _maxRange 5, it
            // is -3.
            return _source.Position.x + _maxRange * _source.Direction.GetInt();
        }

        #endregion
    }
}
