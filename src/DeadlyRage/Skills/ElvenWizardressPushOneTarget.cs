/*
 * Makes a single-target strike that can first carry the caster toward an enemy, then damages and
 * pushes one enemy found in a range band ahead. Phase 1 starts the animation and registers timed
 * processes that run alongside the phases: an interrupt window from _interruptTime, an optional
 * no-shield window, and an optional approach that uses the targets manager taken in OnInit. Phase
 * 2 fires once at _damageTime, settles fury and hits. Phase 3 waits for _duration.
 * IsCastConditionTrue gates the cast on the same _costFury that phase 2 deducts.
 */
using TorvaRio.DeadlyRage.Combat;
using TorvaRio.DeadlyRage.Effects;
using TorvaRio.Utilities;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.Skills
{
    [CreateAssetMenu(fileName = "ElvenWizardressPushOneTarget", menuName = "Data/Skill/ElvenWizardressPushOneTarget")]
    public class ElvenWizardressPushOneTarget : Skill
    {
        //  поля //
        private ITargetsManager _targetsManager;

        // параметры  //
        [FormerlySerializedAs("duration")][SerializeField] private float _duration;
        [FormerlySerializedAs("damageTime")][SerializeField] private float _damageTime;
        [FormerlySerializedAs("interruptTime")][SerializeField] private float _interruptTime;
        /// <summary>
        /// Two-value search band that Direction.ReflectRange adjusts for the caster's facing before
        /// the enemy lookup.
        /// </summary>
        [FormerlySerializedAs("range")][SerializeField][RangeValue] private Vector2 _range;

        [FormerlySerializedAs("damagePct")][SerializeField] private float _damagePct;
        /// <summary>
        /// Lower and upper bounds of the push distance; a new value is rolled on each hit.
        /// </summary>
        [FormerlySerializedAs("pushDistance")][SerializeField][RangeValue] private Vector2 _pushDistance;
        [FormerlySerializedAs("pushDuration")][SerializeField] private float _pushDuration;

        [FormerlySerializedAs("addFury")][SerializeField] private int _addFury;
        [FormerlySerializedAs("costFury")][SerializeField] private int _costFury;

        [FormerlySerializedAs("moveDistance")][SerializeField] private float _moveDistance;
        [FormerlySerializedAs("moveDuration")][SerializeField] private float _moveDuration;
        [FormerlySerializedAs("stopRange")][SerializeField] private float _stopRange;

        [FormerlySerializedAs("cantShieldStartTime")][SerializeField] private float _cantShieldStartTime;
        [FormerlySerializedAs("cantShieldEndTime")][SerializeField] private float _cantShieldEndTime;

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

                    AddProcess(new CanInterruptProcess(this, _interruptTime));
                    // Equal start and end times give an empty no-shield window, so no process is
                    // added.
                    if (_cantShieldStartTime != _cantShieldEndTime)
                    {
                        AddProcess(new CantShieldProcess(this, _cantShieldStartTime, _cantShieldEndTime));
                    }

                    // A zero _moveDuration turns the approach off; _stopRange and _moveDistance
                    // are then unused.
                    if (_moveDuration != 0)
                    {
                        AddProcess(new MoveToEnemyProcess(this, _stopRange, _moveDistance, _moveDuration, _targetsManager, true));
                    }

                    _phase++;
                    break;
                case 2:
                    if (_totalTime >= _damageTime)
                    {
                        // Fury changes happen at damage time whether or not an enemy is found, and
                        // the gain comes before the cost: with _addFury 10 and _costFury 25 the
                        // net change is -15.
                        if (_addFury != 0)
                        {
                            _source.ChangeFury(_addFury);
                        }
                        if (_costFury != 0)
                        {
                            _source.ChangeFury(-_costFury);
                        }

                        IPerson enemy = _targetsManager.GetEnemyInRange(_source.Position.x, _source.Direction.ReflectRange(_range), _source.GroupId, true);
                        if (enemy != null)
                        {
                            int damage = MathUtils.GetPercentInt(_source.Damage, _damagePct);
                            // When the damage works out to zero, ApplyDamage is skipped, but the
                            // push below still applies.
                            if (damage != 0)
                            {
                                enemy.ApplyDamage(damage, ActionInfo);
                            }
                            // The zero check also keeps the speed division below from dividing by
                            // zero.
                            if (_pushDuration != 0)
                            {
                                // A random distance between the bounds is divided by _pushDuration
                                // and signed by the facing: a roll of 3 with _pushDuration 0.5
                                // gives 6 units per second, which covers the rolled distance over
                                // the effect's duration.
                                float pushSpeed = UnityEngine.Random.Range(_pushDistance.x, _pushDistance.y) / _pushDuration * _source.Direction.GetInt();
                                enemy.AttachEffect(DropEffect.Create(_pushDuration, pushSpeed), ActionInfo);
                            }
                        }

                        _phase++;
                    }
                    break;
                case 3:
                    if (_totalTime >= _duration)
                    {
                        _phase = -1;
                    }
                    break;
            }
        }

        public override bool IsCastConditionTrue()
        {
            // Compared against the same _costFury that phase 2 subtracts after adding _addFury.
            return _source.Fury >= _costFury;
        }
    }
}
