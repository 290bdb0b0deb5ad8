/*
 * Pulses damage from the target to the persons around it. OnAttach arms a countdown with
 * startDamageTime, and each OnUpdate subtracts deltaTime. When the countdown reaches zero, it
 * deals a percentage of the target's own Damage to every person of targetType within range of the
 * target's X, passing the target's Id to the query, then re-arms with damagePeriod.
 */
using System.Collections.Generic;
using TorvaRio.DeadlyRage.Combat;
using TorvaRio.Utilities;
using UnityEngine;

namespace TorvaRio.DeadlyRage.Effects
{
    [CreateAssetMenu(fileName = "AuraDamageEffect", menuName = "Data/Effect/AuraDamageEffect")]
    public class AuraDamageEffect : Effect
    {
        #region Fields

        [SerializeField] private int damagePct;
        [SerializeField] private PersonSelectType targetType;
        [SerializeField] private float startDamageTime;
        [SerializeField] private float damagePeriod;
        [SerializeField] private float range;

        private float _waitTime;
        private ITargetsManager _targetManager;

        #endregion
        
        #region Methods

        protected override void OnAttach(Context context)
        {
            _waitTime = startDamageTime;
            _targetManager = context.Get<ITargetsManager>();
        }

        protected override void OnDetach()
        {
        }

        protected override void OnUpdate(float deltaTime)
        {
            _waitTime -= deltaTime;
            if (_waitTime <= 0)
            {
                // The countdown is reset instead of added to, so overshoot is dropped. With
                // startDamageTime 1 and damagePeriod 0.5, pulses land at about 1, 1.5 and 2; a
                // period of 0 pulses every update.
                _waitTime = damagePeriod;

                ActionInfo action = new ActionInfo()
                {
                    undirected = true,
                    sourceId = _target.Id,
                    actionName = Name,
                    groupId = _target.GroupId
                };
                
                int damage = _target.Damage.GetPercentInt(damagePct);
                List<IPerson> targets = _targetManager.GetPersonsInZone(_target.Position.x, range, _target.GroupId, targetType, _target.Id);
                foreach (var person in targets)
                {
                    person.ApplyDamage(damage, action);
                }
            }
        }

        #endregion
    }
}
