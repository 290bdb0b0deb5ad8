/*
 * Moves the caster against its facing for _duration by attaching a MoveEffect at cast start. The
 * effect is dispelled either when phase 2 reaches _duration or when the cast is interrupted during
 * phase 2, so the move ends together with the cast.
 */
using TorvaRio.DeadlyRage.Combat;
using TorvaRio.DeadlyRage.Effects;
using TorvaRio.Utilities;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.Skills
{
    [CreateAssetMenu(fileName = "ElvenWizardressStepBack", menuName = "Data/Skill/ElvenWizardressStepBack")]
    public class ElvenWizardressSkill3 : Skill
    {
        //  поля //
        private Effect _moveEffect;

        // параметры  //
        [FormerlySerializedAs("duration")][SerializeField] private float _duration;
        [FormerlySerializedAs("range")][SerializeField] private float _range;

        // анимация //
        [FormerlySerializedAs("animationName")][SerializeField] private string _animationName;

        //  методы  //
        protected override void OnUpdate(float deltaTime)
        {
            switch (_phase)
            {
                case 1:
                    IsInterruptible = false;
                    _source.View.SetAnimation(_animationName, true);
                    // Speed is _range over _duration, signed by the reversed facing: _range 4 and
                    // _duration 0.5 give 8 units per second, which covers 4 units by the time
                    // phase 2 dispels the effect.
                    _moveEffect = MoveEffect.Create(-1, _range * _source.Direction.Reverse().GetInt() / _duration);
                    _source.AttachEffect(_moveEffect, ActionInfo);
                    _phase++;
                    break;
                case 2:
                    if (_totalTime >= _duration)
                    {
                        _moveEffect.Dispel();
                        IsInterruptible = true;
                        _phase = -1;    // end
                    }
                    break;
            }
        }

        protected override void OnInterrupt()
        {
            // From phase 2 on, the move effect is attached, so an interrupt dispels it to stop the
            // move together with the cast.
            if (_phase == 2)
            {
                _moveEffect.Dispel();
            }
        }
    }
}
