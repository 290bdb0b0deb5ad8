/*
 * Slashes every enemy in a Direction-mirrored range at once and heals the source by a share of the
 * damage that landed. The first update starts the animation, the CanInterruptProcess and, when
 * configured, a CantShieldProcess. When _totalTime reaches _damageTime, all enemies take the same
 * amount. At _duration the skill sets IsInterruptible back to true and ends.
 */
using TorvaRio.DeadlyRage.Combat;
using TorvaRio.Utilities;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.Skills
{
    [CreateAssetMenu(fileName = "BloodyReaperSlash", menuName = "Data/Skill/BloodyReaperSlash")]
    public class BloodyReaperSlash : Skill
    {
        [FormerlySerializedAs("duration")] [SerializeField] private float _duration;
        [FormerlySerializedAs("interruptTime")] [SerializeField] private float _interruptTime;
        [FormerlySerializedAs("cantShieldTime"), RangeValue] [SerializeField] private Vector2 _cantShieldTime;
        [FormerlySerializedAs("animationName")] [SerializeField] private string _animationName;
        [FormerlySerializedAs("damageTime")] [SerializeField] private float _damageTime;
        [FormerlySerializedAs("range"), RangeValue] [SerializeField] private Vector2 _range;
        [FormerlySerializedAs("damagePct")] [SerializeField] private float _damagePct;
        [FormerlySerializedAs("addFury")] [SerializeField] private int _addFury;
        [FormerlySerializedAs("vampirismPct")] [SerializeField] private float _vampirismPct;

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
                        // Equal ends mean an empty window, so no CantShieldProcess is added: (0.2,
                        // 0.5) adds one and (0, 0) does not.
                        if (_cantShieldTime.x != _cantShieldTime.y)
                            AddProcess(new CantShieldProcess(this, _cantShieldTime.x, _cantShieldTime.y));
                        _source.View.SetAnimation(_animationName);
                        _phase++;
                        break;
                    case 2:
                        if (_totalTime >= _damageTime)
                        {
                            var persons = _targetsManager.GetEnemiesInZone(_source.Position.x,
                                _source.Direction.ReflectRange(_range), _source.GroupId);
                            var damage = _source.Damage.GetPercentInt(_damagePct);
                            var allDamage = 0;
                            foreach (var person in persons)
                            {
                                // Fury is gained for every enemy in the zone, whether or not
                                // ApplyDamage reports success.
                                _source.ChangeFury(_addFury);
                                // Only damage that ApplyDamage reports as applied counts toward
                                // healing. For example, 40 damage against three enemies, two of
                                // which return true, gives allDamage 80.
                                if (person.ApplyDamage(damage,ActionInfo))
                                    allDamage += damage;
                            }
                            // The heal is the _vampirismPct share of the landed total. It is
                            // applied even when the zone was empty and the total is 0.
                            _source.ApplyHeal(allDamage.GetPercentInt(_vampirismPct),ActionInfo);

                            _phase++;
                        }
                        break;
                    case 3:
                        if (_totalTime >= _duration)
                        {
                            IsInterruptible = true;
                            _phase = -1;
                        }
                        break;
            }
        }

        protected override void OnInterrupt()
        {
        }
    }
}
