/*
 * Strikes at most one enemy in a range set by the source's Direction, at a set moment of a timed
 * attack. OnInit stores the ITargetsManager from the context. The first update starts the
 * animation and the CanInterruptProcess. The hit is resolved once, when _totalTime reaches
 * _damageTime, and at _duration the skill sets IsInterruptible back to true and ends.
 */
using TorvaRio.DeadlyRage.Combat;
using TorvaRio.Utilities;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.Skills
{
    [CreateAssetMenu(fileName = "BloodyReaperAttack", menuName = "Data/Skill/BloodyReaperAttack")]
    public class BloodyReaperAttack : Skill
    {
        [FormerlySerializedAs("duration")] [SerializeField] private float _duration;
        [FormerlySerializedAs("interruptTime")] [SerializeField] private float _interruptTime;
        [FormerlySerializedAs("animationName")] [SerializeField] private string _animationName;
        [FormerlySerializedAs("damageTime")] [SerializeField] private float _damageTime;
        [FormerlySerializedAs("range"), RangeValue] [SerializeField] private Vector2 _range;
        [FormerlySerializedAs("damagePct")] [SerializeField] private float _damagePct;
        [FormerlySerializedAs("addFury")] [SerializeField] private int _addFury;

        private ITargetsManager _targetsManager;

        protected override void OnInit(Context context)
        {
            _targetsManager=context.Get<ITargetsManager>();
        }

        protected override void OnUpdate(float deltaTime)
        {
            switch (_phase)
            {
                    case 1:
                        IsInterruptible = false;
                        AddProcess(new CanInterruptProcess(this, _interruptTime));
                        _source.View.SetAnimation(_animationName);
                        _phase++;
                        break;
                    case 2:
                        if (_totalTime >= _damageTime)
                        {
                            // The Vector2 range goes through Direction.ReflectRange before the
                            // query, and the query returns one enemy or null.
                            var person = _targetsManager.GetEnemyInRange(_source.Position.x,
                                _source.Direction.ReflectRange(_range), _source.GroupId);
                            // Fury and damage follow only a hit. A miss still advances the phase,
                            // so the attack is resolved once per cast.
                            if (person != null)
                            {
                                _source.ChangeFury(_addFury);
                                var damage = _source.Damage.GetPercentInt(_damagePct);
                                person.ApplyDamage(damage,ActionInfo);
                            }

                            _phase++;
                        }
                        break;
                    case 3:
                        if (_totalTime >= _duration)
                        {
                            // Interruptibility is set back explicitly at the end, whatever the
                            // CanInterruptProcess did in between.
                            IsInterruptible = true;
                            _phase = -1;
                        }
                        break;
            }
        }
    }
}
