/*
 * Runs the scene's triggers. Loading registers the Trigger type. Initialisation sorts the triggers
 * by ascending ExecutionOrder and initialises them in that order. Each fixed step then processes
 * them in the same order, but only while the combat state is Run. Unloading unregisters the type.
 */
namespace TorvaRio.DeadlyRage.Combat.Managers
{
    public class TriggerManager : Manager<TriggerManager>
    {
        private ObservedList<Trigger> _triggers;

        private ICombatManager _combatManager;

        protected override void OnLoad(Context context)
        {
            _triggers = context.RegisterGameObjectType<Trigger>();
        }

        protected override void OnInit(Context context)
        {
            _combatManager = context.Get<ICombatManager>();

            _triggers.Sort((first, second) => first.ExecutionOrder.CompareTo(second.ExecutionOrder));

            foreach (Trigger trigger in _triggers)
            {
                trigger.Init(context);
            }
        }

        protected override void FixedProcess()
        {
            if (_combatManager.State != CombatState.Run)
            {
                return;
            }

            for (int i = 0; i < _triggers.Count; i++)
            {
                _triggers[i].Process();
            }
        }

        protected override void OnUnload(Context context)
        {
            context.UnregisterGameObjectType<Trigger>();
        }
    }
}
