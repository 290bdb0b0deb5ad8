/*
 * Grants fury when a chosen person is hit. OnNotify rolls chancePct for hits on personId and sets
 * a flag. The next OnUpdate plays the first animation and adds valuePct percent of the carrier's
 * maximum fury.
 */
using TorvaRio.DeadlyRage.Combat;
using TorvaRio.Utilities;
using Sirenix.OdinInspector;
using UnityEngine;

namespace TorvaRio.DeadlyRage.Effects
{
    [CreateAssetMenu(fileName = "OnHitChangeFuryEffect", menuName = "Data/Effect/OnHitChangeFuryEffect")]
    public class OnHitChangeFuryEffect : Effect
    {
        [SerializeField] private string personId;
        [SerializeField] private int valuePct;
        [SerializeField, MinValue(0)] private float chancePct = 100;
        [SerializeField] private bool self = true;

        private IEventManager _eventManager;
        private bool _triggered;

        public override bool IsStandardAnimation => false;

        protected override void OnAttach(Context context)
        {
            if (self)
            {
                // With self set, the serialized personId is overwritten by the carrier's Id, so
                // the configured value matters only when self is false.
                personId = _target.Id;
            }

            _eventManager = context.Get<IEventManager>();
            _eventManager.AddListener<PersonHitEventData>(OnNotify, true);
        }

        protected override void OnDetach()
        {
            _eventManager.RemoveListener<PersonHitEventData>(OnNotify);
        }

        protected override void OnUpdate(float deltaTime)
        {
            if (_triggered)
            {
                _triggered = false;

                if (animationNames != null && animationNames.Length > 0)
                {
                    _target.View.SetAnimation(animationNames[0], false, animationTrack);
                }

                // Rounded up: FuryMax 90 and valuePct 15 give 13.5, so 14 fury is added. The fury
                // always goes to the carrier, even when personId names another person.
                _target.ChangeFury(Mathf.CeilToInt(_target.FuryMax * valuePct / 100f));
            }
        }

        private void OnNotify(PersonHitEventData eventData)
        {
            if (_target.IsDead())
            {
                return;
            }

            if (eventData.personId == personId)
            {
                if (!MathUtils.CalcChance(chancePct))
                {
                    return;
                }
                _triggered = true;
            }
        }
}
}
