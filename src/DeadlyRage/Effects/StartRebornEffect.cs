/*
 * Sends one PersonRebornEventData for its target on the first update after attach, using the event
 * manager taken from the context in OnAttach. Later updates and detach do nothing.
 */
using TorvaRio.DeadlyRage.Combat;
using UnityEngine;

namespace TorvaRio.DeadlyRage.Effects
{
    [CreateAssetMenu(fileName = "StartRebornEffect", menuName = "Data/Effect/StartRebornEffect")]
    public class StartRebornEffect : Effect
    {
        private int _phase;

        private IEventManager _eventManager;
        
        protected override void OnAttach(Context context)
        {
            _eventManager = context.Get<IEventManager>();
        }

        protected override void OnUpdate(float deltaTime)
        {
            // _phase moves from 0 to 1 right after the trigger, so later updates skip the event.
            if (_phase == 0)
            {
                _eventManager.TriggerEvent(new PersonRebornEventData { personId = _target.Id });
                _phase = 1;
            }
        }

        protected override void OnDetach()
        {
        }
    }
}
