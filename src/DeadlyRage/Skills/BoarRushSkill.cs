/*
 * Charges the source forward, damaging enemies and pushing people of _pushTargeType it passes, and
 * keeps it immortal during the charge. The first update turns on immortality and a looping
 * animation. At _startMoveTime a MoveEffect is attached and kept in _moveEffect. Each update until
 * _endMoveTime runs ApplyImpact; after that, immortality ends, the move is dispelled and a
 * PersonSkillHitEventData is raised. _personIds, created in OnInit, makes ApplyImpact handle each
 * person once, and OnInterrupt undoes whatever the current phase had set.
 */
using System.Collections.Generic;
using TorvaRio.DeadlyRage.Combat;
using TorvaRio.DeadlyRage.Effects;
using TorvaRio.Utilities;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.Skills
{
    [CreateAssetMenu(fileName = "BoarRushSkill", menuName = "Data/Skill/BoarRushSkill")]
    public class BoarRushSkill : Skill
    {
        [FormerlySerializedAs("duration")] [SerializeField] private float _duration;
        [FormerlySerializedAs("interruptTime")] [SerializeField] private float _interruptTime;
        [FormerlySerializedAs("startMoveTime")] [SerializeField] private float _startMoveTime;
        [FormerlySerializedAs("endMoveTime")] [SerializeField] private float _endMoveTime;
        [FormerlySerializedAs("moveRange")] [SerializeField] private float _moveRange;
        [FormerlySerializedAs("range"), RangeValue] [SerializeField] private Vector2 _range;
        [FormerlySerializedAs("damagePct")] [SerializeField] private float _damagePct;
        [FormerlySerializedAs("pushTargeType")] [SerializeField] private PersonSelectType _pushTargeType;
        [FormerlySerializedAs("pushDistance")] [SerializeField] private float _pushDistance;
        [FormerlySerializedAs("pushDuration")] [SerializeField] private float _pushDuration;
        [FormerlySerializedAs("animationName")] [SerializeField] private string _animationName;

        private List<string> _personIds;
        private Effect _moveEffect;
        private Combat.ITargetsManager _targetsManager;

        protected override void OnInit(Context context)
        {
            _targetsManager=context.Get<Combat.ITargetsManager>();
            _personIds=new List<string>();
        }

        protected override void OnUpdate(float deltaTime)
        {
            switch (_phase)
            {
                    case 1:
                        _source.SetImmortal(true);
                        IsInterruptible = false;
                        AddProcess(new CanInterruptProcess(this,_interruptTime));
                        _source.View.SetAnimation(_animationName,true);
                        _phase++;
                        break;
                    case 2:
                        if (_totalTime >= _startMoveTime)
                        {
                            // Speed covers _moveRange over the move window, signed by
                            // Direction.GetInt(). For example, 6 units between 0.2 s and 1.2 s
                            // gives 6 per second. Equal start and end times make the float
                            // division give infinity or NaN.
                            var speed = _moveRange / (_endMoveTime - _startMoveTime) * _source.Direction.GetInt();
                            // The effect is kept so the charge can end it with Dispel, since it is
                            // created with -1 rather than a set duration.
                            _moveEffect=MoveEffect.Create(-1,speed);
                            _source.AttachEffect(_moveEffect,ActionInfo);
                            _phase++;
                        }
                        break;
                    case 3:
                        // This runs on every update of the charge, including the one that ends it,
                        // because it comes before the end check.
                        ApplyImpact();
                        if (_totalTime >= _endMoveTime)
                        {
                            _source.SetImmortal(false);
                            _phase++;
                            _moveEffect.Dispel();
                            // skillName is the asset's name, and the event fires only when the
                            // charge reaches its end.
                            _eventManager.TriggerEvent(new PersonSkillHitEventData()
                            {
                                sourceId =_source.Id,
                                sourceGroupId = _source.GroupId,
                                skillName = name
                            });
                        }
                        break;
                    case 4:
                        if (_totalTime >= _duration) _phase = -1;
                        break;
            }
            
        }

        private void ApplyImpact()
        {
            var persons = _targetsManager.GetEnemiesInZone(_source.Position.x, _source.Direction.ReflectRange(_range), _source.GroupId);
            // Ids recorded before this call have indexes below count. Ids added during this call
            // sit at count or above, which lets the push loop tell earlier updates from this one.
            var count = _personIds.Count;
            foreach (var person in persons)
            {
                // Each enemy is damaged once per charge, on the first update it is found in the
                // zone.
                if (_personIds.Contains(person.Id))
                    continue;
                _personIds.Add(person.Id);
                var damage = _source.Damage.GetPercentInt(_damagePct);
                person.ApplyDamage(damage,ActionInfo);
            }
            
            persons = _targetsManager.GetPersonsInZone(_source.Position.x, _source.Direction.ReflectRange(_range), _source.GroupId, _pushTargeType,_source.Id);
            foreach (var person in persons)
            {
                // A person not yet listed is recorded and pushed. One listed during this call,
                // such as an enemy just damaged above, is also pushed. One listed on an earlier
                // update is skipped, so each person is pushed only on the update they are first
                // recorded.
                var index = _personIds.IndexOf(person.Id);
                if (index == -1)
                    _personIds.Add(person.Id);
                else
                {
                    if (index < count)
                        continue;
                }

                // With no fixed push time, the push lasts until the charge ends, and the distance
                // is scaled to match. For example, distance 4, end 1.0 s, now 0.75 s gives 0.25 s
                // and 1 unit. One caught as the charge ends is not pushed.
                var pushDuration = _pushDuration > 0 ? _pushDuration : _endMoveTime - _totalTime;
                if (pushDuration <= 0)
                    continue;
                var pushDistance = _pushDuration > 0 ? _pushDistance : (_pushDistance * pushDuration / _endMoveTime);
                // The push direction comes from the source's Direction. For example, a fixed push
                // of 2 units over 0.5 s gives 4 per second.
                var speed = pushDistance / pushDuration * _source.Direction.GetInt();
                var dropEffect=DropEffect.Create(pushDuration,speed);
                person.AttachEffect(dropEffect,ActionInfo);
            }
        }

        protected override void OnInterrupt()
        {
            // Immortality is on from phase 1 until phase 3 ends, so only an interrupt in phase 2
            // or 3 has to clear it.
            if (_phase == 2 || _phase == 3)
            {
                _source.SetImmortal(false);
            }
            // _moveEffect exists only in phase 3: phase 2 has not created it yet, and phase 4 has
            // already dispelled it.
            if (_phase == 3)
                _moveEffect.Dispel();
            _personIds.Clear();
        }
    }
}
