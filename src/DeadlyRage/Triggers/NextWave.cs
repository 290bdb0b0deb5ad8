/*
 * Behaviour-tree action that sends a NextWaveEvent through the event manager on every update and
 * always reports success. Init must run first, since it fetches from the context the manager that
 * Update then uses.
 */
using System;
using TorvaRio.BehaviourTree;
using TorvaRio.DeadlyRage.Combat;

namespace TorvaRio.DeadlyRage.Triggers
{
    /// <summary>
    /// Tells the survival manager that the current wave is cleared.
    /// </summary>
    [Serializable]
    [NodeInfo(category = "Action/Triggers/")]
    public class NextWave : ActionNode
    {
        private IEventManager _eventManager;

        public override string Name => "Next wave";

        public override void Init(Context context)
        {
            _eventManager = context.Get<IEventManager>();
        }

        public override Status Update()
        {
            _eventManager.TriggerEvent(new NextWaveEvent());
            return Status.Success;
        }
    }
}
