/*
 * Pulls enemies on both sides toward the caster, then buffs every enemy in range. Phase 1 blocks
 * interruption, registers an interrupt window from _interruptTime and starts the animation. Phase
 * 2, at _startPushTime, pushes enemies found ahead and behind toward the caster through ApplyPush,
 * with each push lasting until _startBuffTime. Phase 3, at _startBuffTime, attaches a buff copy to
 * each enemy in _buffRange. Phase 4 waits for _duration.
 */
using TorvaRio.DeadlyRage.Combat;
using TorvaRio.DeadlyRage.Effects;
using TorvaRio.Utilities;
using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.Skills
{
    [CreateAssetMenu(fileName = "HandSkill", menuName = "Data/Skill/HandSkill")]
    public class HandSkill : Skill
    {
        //  поля //
        private ITargetsManager _targetsManager;

        // параметры  //
        [FormerlySerializedAs("duration")][SerializeField] private float _duration;
        [FormerlySerializedAs("startPushTime")][SerializeField] private float _startPushTime;
        [FormerlySerializedAs("startBuffTime")][SerializeField] private float _startBuffTime;
        [FormerlySerializedAs("interruptTime")][SerializeField] private float _interruptTime;
        /// <summary>
        /// Search length on each side of the caster used for both pull queries.
        /// </summary>
        [FormerlySerializedAs("pushRange")][SerializeField] private float _pushRange;
        /// <summary>
        /// Upper limit on how far a pulled enemy moves; ApplyPush caps it further at the enemy's
        /// own distance.
        /// </summary>
        [FormerlySerializedAs("pushDistance")][SerializeField] private float _pushDistance;
        [FormerlySerializedAs("buffRange")][SerializeField] private float _buffRange;
        [FormerlySerializedAs("buff")][SerializeField][Required] private Effects.Effect _buff;
        [FormerlySerializedAs("buffDuration")][SerializeField] private float _buffDuration;

        // анимация //
        [FormerlySerializedAs("animationName")][SerializeField] private string _animationName;

        //  методы  //
        protected override void OnInit(Context context)
        {
            _targetsManager = context.Get<ITargetsManager>();
        }

        protected override void OnUpdate(float deltaTime)
        {
            switch (_phase)
            {
                case 1:
                    IsInterruptible = false;
                    AddProcess(new CanInterruptProcess(this, _interruptTime));

                    _source.View.SetAnimation(_animationName, false);
                    _phase++;
                    break;
                case 2:
                    if (_totalTime >= _startPushTime)
                    {
                        // Pushes run from _startPushTime to _startBuffTime, so they finish as the
                        // buff phase begins: 0.4 and 0.6 give 0.2 seconds.
                        float pushDuration = _startBuffTime - _startPushTime;

                        // Enemies in front are pushed with the reversed facing, which moves them
                        // back toward the caster.
                        var targets = _targetsManager.GetEnemiesInDirectionZone(_source.Position.x, _source.Direction, _pushRange, _source.GroupId);
                        ApplyPush(targets, pushDuration, _source.Direction.Reverse());

                        // Enemies behind are searched with the reversed facing and pushed with the
                        // facing itself, so they also move toward the caster.
                        targets = _targetsManager.GetEnemiesInDirectionZone(_source.Position.x, _source.Direction.Reverse(), _pushRange, _source.GroupId);
                        ApplyPush(targets, pushDuration, _source.Direction);

                        _phase++;
                    }
                    break;
                case 3:
                    if (_totalTime >= _startBuffTime)
                    {
                        var targets = _targetsManager.GetEnemiesInZone(_source.Position.x, _buffRange, _source.GroupId);
                        foreach (IPerson target in targets)
                        {
                            // Each target gets the result of its own Copy call with _buffDuration
                            // instead of the serialized _buff asset itself.
                            var effect = _buff.Copy(_buffDuration);
                            target.AttachEffect(effect, ActionInfo);
                        }
                        _phase++;
                    }
                    break;
                case 4:
                    if (_totalTime >= _duration)
                    {
                        _phase = -1;
                    }
                    break;
            }
        }

        /// <summary>
        /// Pushes each target along the given direction, by at most _pushDistance and never farther
        /// than its current gap to the caster.
        /// </summary>
        private void ApplyPush(List<IPerson> targets, float pushDuration, Direction direction)
        {
            foreach (IPerson target in targets)
            {
                // The gap cap stops a target from passing the caster: with _pushDistance 2 and an
                // enemy 1.5 away, it moves 1.5.
                float pushDistance = Mathf.Min(_pushDistance, Mathf.Abs(target.Position.x - _source.Position.x));
                // Speed is the capped distance over the push duration: 1.5 over 0.2 seconds gives
                // 7.5 units per second, signed by the given direction.
                var pushSpeed = pushDistance / pushDuration * direction.GetInt();
                target.AttachEffect(DropEffect.Create(pushDuration, pushSpeed), ActionInfo);
            }
        }
    }
}
