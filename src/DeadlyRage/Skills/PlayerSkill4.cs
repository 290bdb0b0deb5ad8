/*
 * Runs a single-target strike as a phase state machine. Phase 1 spends fury, starts the animations
 * and, when needed, a move toward an enemy. Phase 2 at _damageTime hits one enemy ahead, slows
 * game time and may heal the caster. Phase 3 restores normal time at _interruptTime, and phase 4
 * waits for _duration. The time scale is changed through the combat manager, so both phase 3 and
 * OnInterrupt set it back to 1.
 */
using TorvaRio.DeadlyRage.Combat;
using TorvaRio.DeadlyRage.Effects;
using TorvaRio.Utilities;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.Skills
{
    [CreateAssetMenu(fileName = "PlayerSting", menuName = "Data/Skill/PlayerSting")]
    public class PlayerSkill4 : Skill
    {
        #region Fields

        [FormerlySerializedAs("costFury")]
        [SerializeField] private int _costFury;
        [FormerlySerializedAs("duration")]
        [SerializeField] private float _duration;
        [FormerlySerializedAs("interruptTime")]
        [SerializeField] private float _interruptTime;
        [FormerlySerializedAs("canTurnTime")]
        [SerializeField, RangeValue] private Vector2 _canTurnTime;
        [FormerlySerializedAs("timeScale")]
        [SerializeField] private float _timeScale;
        [FormerlySerializedAs("moveRange")]
        [SerializeField] private float _moveRange;
        [FormerlySerializedAs("stopRange")]
        [SerializeField] private float _stopRange;
        [FormerlySerializedAs("damageTime")]
        [SerializeField] private float _damageTime;
        [FormerlySerializedAs("range")]
        [SerializeField] private float _range;
        [FormerlySerializedAs("damagePct")]
        [SerializeField] private float _damagePct;
        [FormerlySerializedAs("healHpPct")]
        [SerializeField] private float _healHpPct;
        [FormerlySerializedAs("animationName")]
        [SerializeField] private string _animationName;
        [FormerlySerializedAs("additionalAnimation")]
        [SerializeField] private string _additionalAnimation;

        private ITargetsManager _targetsManager;
        /// <summary>
        /// Used to slow time when the strike lands and to set it back to 1 later.
        /// </summary>
        private ICombatManager _combatManager;

        #endregion

        #region Methods

        protected override void OnInit(Context context)
        {
            _targetsManager = context.Get<ITargetsManager>();
            _combatManager = context.Get<ICombatManager>();
        }

        protected override void OnUpdate(float deltaTime)
        {
            switch (_phase)
            {
                case 1:
                    IsInterruptible = false;
                    AddProcess(new CanInterruptProcess(this, _interruptTime));
                    AddProcess(new CanTurnProcess(this, _canTurnTime));

                    _source.ChangeFury(-_costFury);
                    _source.View.SetAnimation(_animationName, false, 0);
                    // The extra animation is optional; it is skipped when empty and otherwise
                    // passed 5 instead of 0 as the last argument.
                    if (!string.IsNullOrEmpty(_additionalAnimation))
                    {
                        _source.View.SetAnimation(_additionalAnimation, false, 5);
                    }
                    // The approach is skipped when movement is banned or IsNeedToMove reports no
                    // need. It receives _stopRange, _moveRange and _damageTime.
                    if (!_source.BanMove && MoveToEnemyProcess.IsNeedToMove(_targetsManager, _source, _stopRange))
                    {
                        AddProcess(new MoveToEnemyProcess(this, _stopRange, _moveRange, _damageTime, _targetsManager, false));
                    }
                    _phase++;
                    break;
                case 2:
                    if (_totalTime >= _damageTime)
                    {
                        // Only one enemy within _range in the facing direction is struck. If none
                        // is found, the phase still advances and the strike is simply missed.
                        IPerson target = _targetsManager.GetEnemyInDirection(_source.Position.x, _source.Direction, _range, _source.GroupId);
                        if (target != null)
                        {
                            // Time is slowed only on an actual hit, but phase 3 later sets it to 1
                            // either way.
                            _combatManager.SetTimeScale(_timeScale);

                            int damage = MathUtils.GetPercentInt(_source.Damage, _damagePct);
                            target.ApplyDamage(damage, ActionInfo);

                            // A zero _healHpPct skips healing. The heal is passed a local
                            // ActionInfo with healAnimation turned off.
                            if (_healHpPct != 0)
                            {
                                ActionInfo actionInfo = ActionInfo;
                                actionInfo.healAnimation = false;
                                _source.ApplyHeal(MathUtils.GetPercentInt(_source.HpMax, _healHpPct), actionInfo);
                            }

                            // The hit event fires only when a target was found.
                            _eventManager.TriggerEvent(new PersonSkillHitEventData()
                            {
                                sourceId = _source.Id,
                                sourceGroupId = _source.GroupId,
                                skillName = name
                            });
                        }
                        _phase++;
                    }
                    break;
                case 3:
                    // If _interruptTime is not greater than _damageTime, this restores time on the
                    // first update after the strike.
                    if (_totalTime >= _interruptTime)
                    {
                        _combatManager.SetTimeScale(1f);
                        _phase++;
                    }
                    break;
                case 4:
                    // A _duration no larger than _interruptTime ends phase 4 on its first update.
                    if (_totalTime >= _duration)
                    {
                        _phase = -1;
                    }
                    break;
            }
        }

        public void ChangeDamagePct(float value) => _damagePct += value;

        public void ChangeRange(float value) => _range += value;

        public void SetAnimationName(string value)
        {
            // An empty name leaves the current animation; SetAdditionalAnimation likewise cannot
            // clear the extra animation once it is set.
            if (string.IsNullOrEmpty(value))
            {
                return;
            }
            _animationName = value;

        }

        public void SetAdditionalAnimation(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return;
            }
            _additionalAnimation = value;
        }

        public void ChangeHealHpPct(float value) => _healHpPct += value;

        public override bool IsCastConditionTrue()
        {
            // Unlike the dash, casting does not require movement; BanMove only skips the approach
            // move.
            return _source.Fury >= _costFury;
        }

        public override int GetCostFury()
        {
            return _costFury;
        }

        protected override void OnInterrupt()
        {
            // The slowed time scale can only be in effect during phase 3, because phase 2 advances
            // right after setting it. So only phase 3 needs the reset.
            if (_phase == 3)
            {
                _combatManager.SetTimeScale(1f);
            }
        }

        #endregion
    }
}
