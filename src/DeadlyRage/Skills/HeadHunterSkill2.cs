/*
 * Makes a jump forward followed by a hit. Phase 1 blocks interruption and starts the animation.
 * Phase 2, at _jumpTime, attaches a MoveEffect that covers _jumpRange along the facing by
 * _jumpTimeEnd. Phase 3, at _damageTime, damages one enemy within _range ahead. Phase 4 waits for
 * _duration. OnInterrupt dispels the jump once it has been attached, so an interrupt also ends the
 * movement.
 */
using TorvaRio.DeadlyRage.Combat;
using TorvaRio.DeadlyRage.Effects;
using TorvaRio.Utilities;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.Skills
{
    [CreateAssetMenu(fileName = "HeadHunterJump", menuName = "Data/Skill/HeadHunterJump")]
    public class HeadHunterSkill2 : Skill
    {
        //  поля //
        private ITargetsManager _targetsManager;
        /// <summary>
        /// Assigned in phase 2 and dispelled in OnInterrupt from phase 3 on.
        /// </summary>
        private MoveEffect _moveEffect;

        // параметры //
        [FormerlySerializedAs("duration")][SerializeField] private float _duration;
        [FormerlySerializedAs("jumpTime")][SerializeField] private float _jumpTime;
        /// <summary>
        /// End of the jump; the gap from _jumpTime sets both the effect's duration and its speed.
        /// </summary>
        [FormerlySerializedAs("jumpTimeEnd")][SerializeField] private float _jumpTimeEnd;
        [FormerlySerializedAs("jumpRange")][SerializeField] private float _jumpRange;

        /// <summary>
        /// Checked only after the jump has been attached, so a hit time earlier than _jumpTime
        /// fires on the first update of phase 3.
        /// </summary>
        [FormerlySerializedAs("damageTime")][SerializeField] private float _damageTime;
        [FormerlySerializedAs("range")][SerializeField] private float _range;
        [FormerlySerializedAs("damagePct")][SerializeField] private float _damagePct;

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

                    _source.View.SetAnimation(_animationName, false);
                    _phase++;
                    break;
                case 2:
                    if (_totalTime >= _jumpTime)
                    {
                        // Speed is _jumpRange over the jump time, signed by the facing: _jumpRange
                        // 3 from 0.2 to 0.5 gives 10 units per second for 0.3 seconds, covering 3
                        // units.
                        _moveEffect = MoveEffect.Create(_jumpTimeEnd - _jumpTime, _jumpRange / (_jumpTimeEnd - _jumpTime) * _source.Direction.GetInt());
                        _source.AttachEffect(_moveEffect, ActionInfo);

                        _phase++;
                    }
                    break;
                case 3:
                    if (_totalTime >= _damageTime)
                    {
                        // The search uses the caster's x at damage time, which already reflects
                        // any distance moved by the jump.
                        IPerson target = _targetsManager.GetEnemyInDirection(_source.Position.x, _source.Direction, _range, _source.GroupId, true);
                        if (target != null)
                        {
                            int damage = MathUtils.GetPercentInt(_source.Damage, _damagePct);
                            target.ApplyDamage(damage, ActionInfo);
                        }

                        _phase++;
                    }
                    break;
                case 4:
                    if (_totalTime >= _duration)
                    {
                        IsInterruptible = true;
                        _phase = -1;    // end
                    }
                    break;
            }
        }

        protected override void OnInterrupt()
        {
            // _moveEffect is assigned only when leaving phase 2, so phases 3 and 4 are the ones in
            // which this cast has a jump to dispel.
            if (_phase == 3 || _phase == 4)
            {
                _moveEffect.Dispel();
            }
        }
    }
}
