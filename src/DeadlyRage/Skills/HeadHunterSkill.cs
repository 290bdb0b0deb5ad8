/*
 * Performs one timed melee hit on an enemy found along the caster's facing, using a targets
 * manager taken in OnInit. Phase 1 blocks interruption, registers an interrupt window from
 * _interruptTime and an optional no-shield window, and starts the animation. Phase 2 waits for
 * _damageTime, looks up one enemy within _range and damages it. Phase 3 waits for _duration and
 * allows interruption again.
 */
using TorvaRio.DeadlyRage.Combat;
using TorvaRio.Utilities;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.Skills
{
    [CreateAssetMenu(fileName = "HeadHunterAttack", menuName = "Data/Skill/HeadHunterAttack")]
    public class HeadHunterSkill : Skill
    {
        //  поля //
        private ITargetsManager _targetsManager;

        // параметры //
        [FormerlySerializedAs("duration")][SerializeField] private float _duration;
        [FormerlySerializedAs("damageTime")][SerializeField] private float _damageTime;
        [FormerlySerializedAs("range")][SerializeField] private float _range;
        [FormerlySerializedAs("damagePct")][SerializeField] private float _damagePct;

        /// <summary>
        /// Total time from which CanInterruptProcess, added in phase 1, takes effect alongside the
        /// phases.
        /// </summary>
        [FormerlySerializedAs("interruptTime")][SerializeField] private float _interruptTime;
        /// <summary>
        /// A no-shield window runs from this time to _cantShieldEndTime; equal values turn it off.
        /// </summary>
        [FormerlySerializedAs("cantShieldStartTime")][SerializeField] private float _cantShieldStartTime;
        [FormerlySerializedAs("cantShieldEndTime")][SerializeField] private float _cantShieldEndTime;

        /// <summary>
        /// Fury gained only when the hit finds a target; there is no fury cost or cast condition
        /// here.
        /// </summary>
        [FormerlySerializedAs("addFury")][SerializeField] private int _addFury;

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
                    // Equal start and end times mean an empty window, so no CantShieldProcess is
                    // added.
                    if (_cantShieldStartTime != _cantShieldEndTime)
                    {
                        AddProcess(new CantShieldProcess(this, _cantShieldStartTime, _cantShieldEndTime));
                    }

                    _source.View.SetAnimation(_animationName, false);
                    _phase++;
                    break;
                case 2:
                    if (_totalTime >= _damageTime)
                    {
                        // The search starts at the caster's own x and covers _range in the facing
                        // direction.
                        IPerson target = _targetsManager.GetEnemyInDirection(_source.Position.x, _source.Direction, _range, _source.GroupId, true);
                        if (target != null)
                        {
                            // Damage is _damagePct percent of the caster's Damage, computed only
                            // when a target exists.
                            int damage = MathUtils.GetPercentInt(_source.Damage, _damagePct);
                            if (_addFury != 0)
                            {
                                _source.ChangeFury(_addFury);
                            }
                            target.ApplyDamage(damage, ActionInfo);
                        }

                        // The phase advances whether or not a target was found, so the lookup runs
                        // only once per cast.
                        _phase++;
                    }
                    break;
                case 3:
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
        }
    }
}
