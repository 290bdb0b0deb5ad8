/*
 * Runs a fury-costing support skill in three timed phases through OnUpdate. The first update pays
 * fury, turns interruption off, makes the caster immortal for a time if that duration is set,
 * starts the cast animation and heals the caster by a percent of max HP. Once _totalTime reaches
 * _actTime, it looks up the person whose id is in _targetId. If that person is found and alive, it
 * gives them a BraveEffect with an added damage multiplier, optional immortality, the same percent
 * heal, and an enemy hit around their position. It then buffs the caster and raises a skill-hit
 * event. Once _totalTime reaches _duration, _phase becomes -1.
 */
using TorvaRio.DeadlyRage.Combat;
using TorvaRio.DeadlyRage.Effects;
using TorvaRio.Utilities;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.Skills
{
    [CreateAssetMenu(fileName = "Player3Buff", menuName = "Data/Skill/Player3Buff")]
    public class Player3Buff : Skill
    {
		[FormerlySerializedAs("costFury")] [MinValue(0), SerializeField] private int _costFury;
		[FormerlySerializedAs("duration")] [SerializeField] private float _duration;
		[FormerlySerializedAs("interruptTime")] [MinValue(0), SerializeField] private float _interruptTime;

		[FormerlySerializedAs("animationName")] [SerializeField] private string _animationName;

		[FormerlySerializedAs("healHpPct")] [SerializeField] private float _healHpPct;

		[FormerlySerializedAs("actTime")] [MinValue(0), SerializeField] private float _actTime;
		[FormerlySerializedAs("damageRange")] [SerializeField] private float _damageRange;
		[FormerlySerializedAs("damagePct")] [SerializeField] private float _damagePct;
		[FormerlySerializedAs("selfBuff")] [SerializeField] private Effect _selfBuff;
		[FormerlySerializedAs("selfBuffDuration")] [SerializeField] private float _selfBuffDuration;
		/// <summary>
		/// Both listed former names are mapped onto this field when serialized data is loaded.
		/// </summary>
		[FormerlySerializedAs("targetId"), FormerlySerializedAs("personName")] [SerializeField] private string _targetId;
		[FormerlySerializedAs("targetBuff"), FormerlySerializedAs("buff")] [SerializeField] private BraveEffect _targetBuff;
		[FormerlySerializedAs("targetBuffDuration"), FormerlySerializedAs("buffDuration")] [SerializeField] private float _targetBuffDuration;
		/// <summary>
		/// Passed to ChangeModifierDamageMultiplier on the buff copy made for each cast.
		/// </summary>
		[FormerlySerializedAs("modifierDamageMultiplier")] [SerializeField] private float _modifierDamageMultiplier;

		/// <summary>
		/// One effect asset serves both immortality grants. It is copied with _selfImmortalDuration
		/// for the caster and with _targetImmortalDuration for the target, and a duration of zero
		/// or less skips that grant.
		/// </summary>
		[FormerlySerializedAs("immortalEffect")] [SerializeField] private Effect _immortalEffect;
		[FormerlySerializedAs("selfImmortalDuration")] [MinValue(0), SerializeField] private float _selfImmortalDuration;
		[FormerlySerializedAs("targetImmortalDuration")] [MinValue(0), SerializeField] private float _targetImmortalDuration;
		
		private ITargetsManager _targetsManager;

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
                    // Interruption stays off after this point unless something other than this
                    // class turns it back on; here only a CanInterruptProcess with _interruptTime
                    // is added.
                    AddProcess(new CanInterruptProcess(this, _interruptTime));
                    _source.ChangeFury(-_costFury);

                    if (_selfImmortalDuration > 0)
                    {
                        var immortalEffect = _immortalEffect.Copy(_selfImmortalDuration);
                        _source.AttachEffect(immortalEffect, ActionInfo);
                    }

                    _source.View.SetAnimation(_animationName, false, 0);
                    // The caster heal always runs, even at a zero percentage; the same _healHpPct
                    // is reused for the target in the next phase.
                    var healAmount = MathUtils.GetPercentInt(_source.HpMax, _healHpPct);
                    _source.ApplyHeal(healAmount, ActionInfo);

                    _phase++;
                    break;

                case 2:
                    // _totalTime is compared, not an update count, so the act step runs once even
                    // when a single update jumps past _actTime.
                    if (_totalTime >= _actTime)
                    {
                        // The target is resolved when the skill acts, not when it is cast. A
                        // target that is missing or dead at that moment gets nothing, while the
                        // self buff and hit event below still happen.
                        var target = _targetsManager.GetPerson(_targetId);
                        if (target != null && !target.IsDead())
                        {
                            // Copy returns an Effect, so the result is cast to BraveEffect to
                            // reach ChangeModifierDamageMultiplier.
                            var targetBuff = _targetBuff.Copy(_targetBuffDuration) as BraveEffect;
                            targetBuff.ChangeModifierDamageMultiplier(_modifierDamageMultiplier);

                            target.AttachEffect(targetBuff, ActionInfo);
                            if (_targetImmortalDuration > 0)
                            {
                                var immortalBuff = _immortalEffect.Copy(_targetImmortalDuration);
                                target.AttachEffect(immortalBuff, ActionInfo);
                            }

                            var targetHeal = MathUtils.GetPercentInt(target.HpMax, _healHpPct);
                            target.ApplyHeal(targetHeal, ActionInfo);
                            
                            // Damage needs both a nonzero percent and a nonzero range. The zone is
                            // centred on the target's x, not the caster's; the damage is a percent
                            // of the caster's Damage, and enemies are chosen against the caster's
                            // group.
                            if (_damagePct != 0 && _damageRange != 0)
                            {
                                var enemies = _targetsManager.GetEnemiesInZone(target.Position.x, _damageRange, _source.GroupId);
                                // Computed once before the loop because it depends only on the
                                // caster, so every enemy takes the same amount.
                                int damage = MathUtils.GetPercentInt(_source.Damage, _damagePct);
                                foreach (IPerson enemy in enemies)
                                {
                                    enemy.ApplyDamage(damage, ActionInfo);
                                }
                            }
                           
                        }

                        // Applied whether or not the target was found.
                        if (_selfBuff != null)
                        {
                            var effect = _selfBuff.Copy(_selfBuffDuration);
                            _source.AttachEffect(effect, ActionInfo);
                        }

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
                        // -1 matches no case, so later updates do nothing here.
                        _phase = -1;
                    }

                    break;
            }
        }

        #region Mutation
        /// <summary>
        /// The duration mutators add deltas. Because the immortality grants test for values above
        /// zero, pushing either duration to zero or below turns that grant off.
        /// </summary>
        public void ChangeSelfImmortalDuration(float value)
        {
	        _selfImmortalDuration += value;
        }

        public void ChangeTargetImmortalDuration(float value)
        {
	        _targetImmortalDuration += value;
        }

        public void ChangeTargetBuffDuration(float value)
        {
	        _targetBuffDuration += value;
        }

        /// <summary>
        /// Changes the value later handed to each target buff copy, not the _targetBuff asset.
        /// </summary>
        public void ChangeDamageMultiplier(float value)
        {
	        _modifierDamageMultiplier += value;
        }

        public void ChangeHealHpPct(float value)
        {
	        _healHpPct += value;
        }

        /// <summary>
        /// A null value is ignored, so this method can replace the self buff but can't remove it.
        /// </summary>
        public void ChangeSelfBuff(Effect value)
        {
            if (value == null)
            {
                return;
            }

            _selfBuff = value;
        }

        public void ChangeSelfBuffDuration(float value)
        {
            _selfBuffDuration += value;
        }

        public void ChangeDamagePct(float value)
        {
            _damagePct += value;
        }
        

        #endregion

        /// <summary>
        /// Only fury is checked; whether the target is alive is decided when the skill acts, not
        /// before casting.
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
