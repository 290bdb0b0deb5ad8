/*
 * Strengthens a Player2Skill1 on the target while attached and turns that skill's hits into
 * healing. OnAttach adds the modifiers to the skill and subscribes to hit events; OnDetach
 * subtracts the same values and unsubscribes. OnHit adds damage times healPerDamage to the
 * fractional pool _value for victims that allow vampirism, and OnUpdate heals the whole part of
 * the pool and keeps the rest.
 */
using UnityEngine;
using TorvaRio.DeadlyRage.Combat;
using TorvaRio.DeadlyRage.Skills;

namespace TorvaRio.DeadlyRage.Effects
{
    [CreateAssetMenu(fileName = "EnchantEffect", menuName = "Data/Effect/EnchantEffect")]
    public class EnchantEffect : Effect
    {
        [SerializeField] private Player2Skill1 skillName;
        [SerializeField] private int modifierDamagePct;
        [SerializeField] private int modifierAddFury;
        [SerializeField] private float modifierComboDamagePctMultiplier;
        [SerializeField] private float healPerDamage;

        private float _value;

        private ITargetsManager _targetsManager;
        private IEventManager _eventManager;
        
        protected override void OnAttach(Context context)
        {
            _targetsManager = context.Get<ITargetsManager>();
            _eventManager = context.Get<IEventManager>();

            // The skill is looked up on the target by the referenced asset's name.
            var skill = _target.GetSkill(skillName.name) as Player2Skill1;
            skill.ChangeDamagePct(modifierDamagePct);
            skill.ChangeAddFury(modifierAddFury);
            skill.ChangeComboDamagePctMultiplier(modifierComboDamagePctMultiplier);

            _eventManager.AddListener<PersonHitEventData>(OnHit);
        }

        protected override void OnDetach()
        {
            var skill = _target.GetSkill(skillName.name) as Player2Skill1;
            skill.ChangeDamagePct(-modifierDamagePct);
            skill.ChangeAddFury(-modifierAddFury);
            skill.ChangeComboDamagePctMultiplier(-modifierComboDamagePctMultiplier);

            _eventManager.RemoveListener<PersonHitEventData>(OnHit);
        }

        protected override void OnUpdate(float deltaTime)
        {
            if (_value >= 1)
            {
                var actionInfo = new ActionInfo
                {
                    sourcePosition = _target.Position.x,
                    sourceId = _sourceInfo.sourceId,
                    actionName = Name,
                    groupId = _sourceInfo.groupId,
                    healAnimation = true,
                };

                // Example: a pool of 3.7 heals 3 and keeps 0.7 for later hits.
                _target.ApplyHeal((int) _value, actionInfo);
                
                _value = _value % 1;
            }
        }

        public void OnHit(PersonHitEventData eventData)
        {
            // Counts only hits whose source id is this target's id and whose action name is the
            // skill's name.
            if (eventData.actionSourceName == _target.Id && eventData.actionName == skillName.name)
            {
                var target = _targetsManager.GetPerson(eventData.personId);
                if (target.Data.canVampireFrom)
                {
                    _value += (eventData.damage * healPerDamage);
                }
            }
        }
    }
}
