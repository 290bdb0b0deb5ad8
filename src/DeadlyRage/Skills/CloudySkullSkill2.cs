/*
 * Performs a dash that damages enemies it passes. After _startMoveTime the caster gets a move
 * effect whose speed covers _moveRange by _endMoveTime. During that window every update damages
 * enemies within _range, skipping persons already recorded in _personIds. At _endMoveTime the move
 * effect is dispelled, and the skill then waits out _duration. OnInterrupt dispels the move only
 * in phase 3, the one phase where it is active, and clears the hit list.
 */
using System.Collections.Generic;
using TorvaRio.DeadlyRage.Combat;
using TorvaRio.DeadlyRage.Effects;
using TorvaRio.Utilities;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.Skills {
    [CreateAssetMenu(fileName = "CloudySkullRush", menuName = "Data/Skill/CloudySkullRush")]
    public class CloudySkullSkill2: Skill {
        [FormerlySerializedAs("duration")]
        [SerializeField] private float _duration;
        [FormerlySerializedAs("moveRange")]
        [SerializeField] private float _moveRange;
        [FormerlySerializedAs("range")]
        [SerializeField] private float _range;
        [FormerlySerializedAs("damagePct")]
        [SerializeField] private float _damagePct;
        [FormerlySerializedAs("animationName")]
        [SerializeField] private string _animationName;
        [FormerlySerializedAs("endMoveTime")]
        [SerializeField] private float _endMoveTime;
        [FormerlySerializedAs("startMoveTime")]
        [SerializeField] private float _startMoveTime;
        
        private Effect _moveEffect;
        /// <summary>
        /// Ids of persons already damaged; filled by ApplyDamage and emptied in OnInterrupt.
        /// </summary>
        private List<string> _personIds;
        private ITargetsManager _targetsManager;

        protected override void OnInit(Context context) {
            _targetsManager = context.Get<ITargetsManager>();
            _personIds = new List<string>();
        }
        
        protected override void OnUpdate(float deltaTime) {
            switch (_phase) {
                case 1:
                    IsInterruptible = false;
                    _source.View.SetAnimation(_animationName, false);
                    _phase++;
                    break;
                case 2:
                    if (_totalTime >= _startMoveTime) {
                        // Speed is distance over the move window times the direction factor. For
                        // example, _moveRange 6 with start 0.2 and end 0.8 gives 10, so
                        // _endMoveTime must be greater than _startMoveTime.
                        _moveEffect = MoveEffect.Create(-1, _moveRange / (_endMoveTime - _startMoveTime) *
                            _source.Direction.GetInt());
                        _source.AttachEffect(_moveEffect, ActionInfo);
                        _phase++;
                    }
                    break;
                case 3:
                    // Runs on every update of the move, so enemies reached partway through the
                    // dash are still caught.
                    ApplyDamage();
                    if (_totalTime >= _endMoveTime) {
                        _moveEffect.Dispel();
                        _phase++;
                    }
                    break;
                case 4:
                    if (_totalTime >= _duration) {
                        IsInterruptible = true;
                        _phase = -1;
                    }
                    break;
            }
        }
        
        private void ApplyDamage() {
            var persons = _targetsManager.GetEnemiesInZone(_source.Position.x, _range, _source.GroupId);
            // Damage is computed once per call and shared by all persons hit in that update.
            var damage = _source.Damage.GetPercentInt(_damagePct);
            foreach (var person in persons) {
                if (_personIds.Contains(person.Id)) {
                    continue;
                }
                _personIds.Add(person.Id);
                person.ApplyDamage(damage, ActionInfo);
            }
        }
        
        protected override void OnInterrupt() {
            // In phases 1 and 2 this cast's move effect has not been attached yet, and in phase 4
            // it is already dispelled, so only phase 3 needs it removed.
            if (_phase == 3) {
                _moveEffect.Dispel();
            }
            _personIds.Clear();
        }
    }
}
