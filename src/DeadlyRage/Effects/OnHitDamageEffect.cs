/*
 * Counter-attack on being hit. When the carrier is hit while its cooldown is zero and the
 * chancePct roll passes, the next update plays the first animation and strikes enemies within
 * range of the carrier's X for damagePct percent of its Damage. Hits only set a flag and restart
 * the cooldown, so several hits between updates cause one strike.
 */
using TorvaRio.DeadlyRage.Combat;
using TorvaRio.Utilities;
using Sirenix.OdinInspector;
using UnityEngine;

namespace TorvaRio.DeadlyRage.Effects
{
    [CreateAssetMenu(fileName = "OnHitDamageEffect", menuName = "Data/Effect/OnHitDamageEffect")]
    public class OnHitDamageEffect : Effect
    {
        [SerializeField, MinValue(0)] private float chancePct = 100;
        [SerializeField, MinValue(0)] private float range;
        [SerializeField] private float damagePct;
        [SerializeField] private float cooldown;

        private IEventManager _eventManager;
        private ITargetsManager _targetsManager;
        private bool _triggered;
        private float _cooldownTime;

        public override bool IsStandardAnimation => false;

        protected override void OnAttach(Context context)
        {
            _eventManager = context.Get<IEventManager>();
            _targetsManager = context.Get<ITargetsManager>();
            _eventManager.AddListener<PersonHitEventData>(OnNotify, true);
        }

        protected override void OnDetach()
        {
            _eventManager.RemoveListener<PersonHitEventData>(OnNotify);
        }

        protected override void OnUpdate(float deltaTime)
        {
            if (_cooldownTime > 0)
            {
                // Clamped at 0, so that OnNotify's exact zero test can pass once the time has run
                // out.
                _cooldownTime = Mathf.Max(0, _cooldownTime - deltaTime);
            }

            if (_triggered)
            {
                _triggered = false;

                if (animationNames != null && animationNames.Length > 0)
                {
                    _target.View.SetAnimation(animationNames[0], false, animationTrack);
                }
                
                var actionInfo = new ActionInfo
                {
                    sourcePosition = _target.Position.x,
                    sourceId = _target.Id,
                    actionName = Name,
                    groupId = _target.GroupId
                };

                // Enemies are selected against the group in _sourceInfo, while actionInfo names
                // the carrier and its own GroupId as the source.
                var targets = _targetsManager.GetEnemiesInZone(_target.Position.x, range, _sourceInfo.groupId);
                // Computed once per trigger by MathUtils.GetPercentInt from the carrier's current
                // Damage; every target takes the same amount.
                var damage = MathUtils.GetPercentInt(_target.Damage, damagePct);
                foreach (var target in targets)
                {
                    target.ApplyDamage(damage, actionInfo);
                }
            }
        }

        private void OnNotify(PersonHitEventData eventData)
        {
            if (_target.IsDead())
            {
                return;
            }

            if (eventData.personId == _target.Id)
            {
                if (_cooldownTime != 0)
                {
                    return;
                }

                if (!MathUtils.CalcChance(chancePct))
                {
                    return;
                }
                
                _triggered = true;
                // With cooldown 0 the check never blocks, so every hit that passes the roll
                // triggers.
                _cooldownTime = cooldown;
            }
        }
    }
}
