/*
 * Heals allies around or in front of the caster, or only the caster, for a share of the caster's
 * Damage. Phase 1 blocks interruption, starts the animation and settles fury at once, before any
 * heal lands. Phase 2 waits for _healTime and picks targets from _range, _toward and _selfHeal.
 * Phase 3 waits for _duration and allows interruption again. IsCastConditionTrue requires the fury
 * that phase 1 deducts.
 */
using TorvaRio.DeadlyRage.Combat;
using TorvaRio.DeadlyRage.Effects;
using TorvaRio.Utilities;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.Skills
{
    [CreateAssetMenu(fileName = "ElvenWizardressHeal", menuName = "Data/Skill/ElvenWizardressHeal")]
    public class ElvenWizardressSkill2 : Skill
    {
        //  поля //
        private ITargetsManager _targetsManager;

        // параметры  //
        [FormerlySerializedAs("duration")][SerializeField] private float _duration;
        [FormerlySerializedAs("range")][SerializeField] private float _range;
        [FormerlySerializedAs("healTime")][SerializeField] private float _healTime;
        [FormerlySerializedAs("healPct")][SerializeField] private float _healPct;
        [FormerlySerializedAs("addFury")][SerializeField] private int _addFury;
        [FormerlySerializedAs("costFury")][SerializeField] private int _costFury;
        /// <summary>
        /// When true, allies are searched with GetPersonsInDirectionZone along the facing; when
        /// false, GetPersonsInZone is used with no direction.
        /// </summary>
        [FormerlySerializedAs("toward")][SerializeField] private bool _toward = true;
        /// <summary>
        /// Decides whether the exclusion argument is null (true) or the caster's own Id (false),
        /// and whether a zero-range cast heals anyone.
        /// </summary>
        [FormerlySerializedAs("selfHeal")][SerializeField] private bool _selfHeal = true;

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

                    // Gain is applied before cost as soon as the cast starts: with _addFury 5 and
                    // _costFury 20 the net change is -15.
                    if (_addFury != 0)
                    {
                        _source.ChangeFury(_addFury);
                    }
                    if (_costFury != 0)
                    {
                        _source.ChangeFury(-_costFury);
                    }

                    _phase++;
                    break;
                case 2:
                    if (_totalTime >= _healTime)
                    {
                        // A zero range skips the ally search: the caster alone is healed when
                        // _selfHeal is set, and nobody is healed otherwise.
                        if (_range != 0)
                        {
                            List<IPerson> targets;
                            if (_toward)
                            {
                                targets = _targetsManager.GetPersonsInDirectionZone(_source.Position.x, _source.Direction, _range, _source.GroupId, PersonSelectType.Ally, _selfHeal ? null : _source.Id);
                            }
                            else
                            {
                                targets = _targetsManager.GetPersonsInZone(_source.Position.x, _range, _source.GroupId, PersonSelectType.Ally, _selfHeal ? null : _source.Id);
                            }

                            // One amount, _healPct percent of the caster's Damage, is computed
                            // once and applied unchanged to every target in the list.
                            int healAmount = MathUtils.GetPercentInt(_source.Damage, _healPct);
                            foreach (IPerson target in targets)
                            {
                                target.ApplyHeal(healAmount, ActionInfo);
                            }
                        }
                        else if (_selfHeal)
                        {
                            int healAmount = MathUtils.GetPercentInt(_source.Damage, _healPct);
                            _source.ApplyHeal(healAmount, ActionInfo);
                        }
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

        public override bool IsCastConditionTrue()
        {
            // Compared against the same _costFury that phase 1 subtracts right after adding
            // _addFury.
            return _source.Fury >= _costFury;
        }
    }
}
