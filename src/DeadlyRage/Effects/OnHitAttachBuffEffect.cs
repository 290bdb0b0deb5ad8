/*
 * Reacts to the carrier being hit. Outside the cooldown and after a passing chance roll, it
 * applies a fresh copy of buff on the next update, either to the carrier or to every enemy within
 * range. OnNotify only sets a flag and starts the cooldown. OnUpdate counts the cooldown down,
 * plays the first animation and attaches the copies. Attach subscribes to PersonHitEventData and
 * detach unsubscribes through the stored event manager.
 */
using TorvaRio.DeadlyRage.Combat;
using TorvaRio.Utilities;
using Sirenix.OdinInspector;
using UnityEngine;

namespace TorvaRio.DeadlyRage.Effects
{
    [CreateAssetMenu(fileName = "OnHitAttachBuffEffect", menuName = "Data/Effect/OnHitAttachBuffEffect")]
    public class OnHitAttachBuffEffect : Effect
    {
        [SerializeField] private AttackEffectTargetType targetType;
        [SerializeField, MinValue(0)] private float chancePct = 100;
        /// <summary>
        /// Radius around the carrier's X for the Enemies mode; it is shown in the inspector only
        /// for that mode.
        /// </summary>
        [SerializeField, ShowIf(nameof(targetType), AttackEffectTargetType.Enemies, true), MinValue(0)] private float range;
        [SerializeField] private Effect buff;
        [SerializeField, MinValue(-1)] private float buffDuration;
        /// <summary>
        /// Each copy gets its power from Random.Range between x and y, rolled separately for each
        /// recipient.
        /// </summary>
        [SerializeField, MinValue(0), RangeValue] private Vector2 buffPower;
        [SerializeField] private float cooldown;
        
        private IEventManager _eventManager;
        private ITargetsManager _targetsManager;
        /// <summary>
        /// Set by OnNotify and consumed by the next OnUpdate, so several hits between two updates
        /// still produce one application.
        /// </summary>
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
            // The cooldown counts down to zero; OnNotify ignores hits while it is above zero.
            if (_cooldownTime > 0)
            {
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

                switch (targetType)
                {
                    case AttackEffectTargetType.Target:
                        // The self-buff keeps the _sourceInfo this effect was attached with.
                        _target.AttachEffect(buff.Copy(buffDuration,Random.Range(buffPower.x,buffPower.y)), _sourceInfo);
                        break;
                    case AttackEffectTargetType.Enemies:
                        // Enemies are chosen against _sourceInfo.groupId. Each gets its own copy,
                        // with actionInfo naming the carrier as the source.
                        var targets = _targetsManager.GetEnemiesInZone(_target.Position.x, range, _sourceInfo.groupId);
                        foreach (var target in targets)
                        {
                            target.AttachEffect(buff.Copy(buffDuration,Random.Range(buffPower.x,buffPower.y)), actionInfo);
                        }
                        break;
                    default:
                        throw new System.Exception();
                }
            }
        }

        private void OnNotify(PersonHitEventData eventData)
        {
            // A dead carrier ignores hits, so nothing is queued for it.
            if (_target.IsDead())
            {
                return;
            }
			
            if (eventData.personId == _target.Id)
            {
                if (_cooldownTime > 0)
                {
                    return;
                }

                if (!MathUtils.CalcChance(chancePct))
                {
                    return;
                }
                
                _triggered = true;
                // Example: with cooldown 3, a hit at time 0 triggers, and later hits are ignored
                // until updates have worn _cooldownTime down to 0.
                _cooldownTime = cooldown;
            }
        }
    }
}
