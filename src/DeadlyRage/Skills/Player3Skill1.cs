/*
 * Spends fury so that another person, named by _personName, is ordered to use the skill asset held
 * in _skillName. All of the work happens in one update. It pays fury and raises a
 * PersonOrderEventData carrying the caster id, the target name, the cast direction and the ordered
 * skill's asset name. It then raises a skill-hit event and sets _phase to -1. The cast check needs
 * enough fury and a named person who exists with HP above zero.
 */
using TorvaRio.DeadlyRage.Combat;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.Skills
{
    [CreateAssetMenu(fileName = "Player3Order", menuName = "Data/Skill/Player3Order")]
    public class Player3Skill1 : Skill
    {
        [FormerlySerializedAs("duration")] [SerializeField] private float _duration;
        [FormerlySerializedAs("orderTime")] [SerializeField] private float _orderTime;
        [FormerlySerializedAs("fury")] [SerializeField] private int _fury;
        /// <summary>
        /// Holds a Skill asset; only its name goes into the order event.
        /// </summary>
        [FormerlySerializedAs("skillName")] [SerializeField] private Skill _skillName;
        [FormerlySerializedAs("interruptTime")] [SerializeField] private float _interruptTime;
        [FormerlySerializedAs("animationName")] [SerializeField] private string _animationName;
        [FormerlySerializedAs("personName")] [SerializeField] private string _personName;
        
        private ITargetsManager _targetsManager;
        public override bool IsChangeState => false;

        protected override void OnInit(Context context)
        {
            _targetsManager = context.Get<ITargetsManager>();
        }

        protected override void OnUpdate(float deltaTime)
        {
            switch (_phase)
            {
                case 1:
                    _source.ChangeFury(-_fury);
                    
                    // The order is only sent as an event; this class does nothing further with the
                    // target.
                    _eventManager.TriggerEvent(new PersonOrderEventData()
                    {
                        sourceId = _source.Id,
                        targetId = _personName,
                        direction = _castDirection,
                        skillName = _skillName.name
                    });
                    
                    _eventManager.TriggerEvent(new PersonSkillHitEventData()
                    {
                        sourceId = _source.Id,
                        sourceGroupId = _source.GroupId,
                        skillName = name
                    });

                    // Finishing in the same update means the skill has no timed phases.
                    _phase = -1;
                    
                    break;
            }
        }

        #region Mutation
        /// <summary>
        /// Changing this affects both the fury paid in OnUpdate and the fury required by the cast
        /// check.
        /// </summary>
        public void ChangeFury(int value)
        {
	        _fury += value;
        }
        #endregion

        public override bool IsCastConditionTrue()
        {
            // The named person is looked up on every check, so the cast is refused while that
            // person is missing or at zero HP.
            var target = _targetsManager.GetPerson(_personName);
            return _source.Fury >= _fury && target != null && target.Hp > 0;
        }

        public override int GetCostFury()
        {
            return _fury;
        }
    }
}
