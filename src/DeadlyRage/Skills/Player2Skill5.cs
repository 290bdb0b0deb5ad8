/*
 * Runs a fury-costing skill as a three-step timed sequence in OnUpdate. On the first update it
 * pays fury, turns interruption off and starts the cast animation. Once _totalTime reaches
 * _vampirismStartTime it attaches a vampirism effect to the caster and raises a skill-hit event.
 * Once _totalTime reaches _duration it sets _phase to -1. The cast check and GetCostFury both use
 * the same _costFury.
 */
using TorvaRio.DeadlyRage.Combat;
using TorvaRio.DeadlyRage.Effects;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.Skills
{
    [CreateAssetMenu(fileName = "Player2Vamp", menuName = "Data/Skill/Player2Vamp")]
    public class Player2Skill5 : Skill
    {
        [FormerlySerializedAs("duration")] [SerializeField] private float _duration;
        [FormerlySerializedAs("vampirismStartTime")] [SerializeField] private float _vampirismStartTime;
        [FormerlySerializedAs("vampirismTime")] [SerializeField] private float _vampirismTime;
        [FormerlySerializedAs("healPerDamage")] [SerializeField] private float _healPerDamage;
        [FormerlySerializedAs("animationName")] [SerializeField] private string _animationName;
        [FormerlySerializedAs("costFury")] [SerializeField] private int _costFury;
        [FormerlySerializedAs("interruptTime")] [SerializeField] private float _interruptTime;
        [FormerlySerializedAs("vampirismAnimationName")] [SerializeField] private string _vampirismAnimationName;

        protected override void OnUpdate(float deltaTime)
        {
            switch (_phase)
            {
                case 1:
                    // Interruption is turned off here and a CanInterruptProcess is given
                    // _interruptTime; no other code in this class turns interruption back on.
                    IsInterruptible = false;
                    AddProcess(new CanInterruptProcess(this, _interruptTime));
                    _source.ChangeFury(-_costFury);
                    _source.View.SetAnimation(_animationName, false, 0);
                    // Advancing the phase at once makes the setup run only once; the vampirism
                    // check starts on the next update.
                    ++_phase;
                    break;

                case 2:
                    // The check compares _totalTime rather than counting updates, so a large step
                    // still fires once: with a start of 0.4 and _totalTime going from 0.3 to 0.5,
                    // it fires at 0.5.
                    if (_totalTime >= _vampirismStartTime)
                    {
                        // The effect gets _vampirismTime, _healPerDamage and a one-element
                        // animation array, and is attached together with ActionInfo.
                        _source.AttachEffect(VampirismEffect.Create(_vampirismTime, _healPerDamage, new[] { _vampirismAnimationName }), ActionInfo);

                        _eventManager.TriggerEvent(new PersonSkillHitEventData()
                        {
                            sourceId = _source.Id,
                            sourceGroupId = _source.GroupId,
                            skillName = name
                        });

                        ++_phase;
                    }

                    break;

                case 3:
                    if (_totalTime >= _duration)
                    {
                        // -1 matches no case, so later OnUpdate calls pass through the switch and
                        // do nothing.
                        _phase = -1;
                    }

                    break;
            }
        }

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
