/*
 * Drives every registered person AI once per fixed tick, and only while the combat is in Run.
 * Pause, rebirth waits and ended combats therefore freeze all AI decisions.
 */
namespace TorvaRio.DeadlyRage.Combat.Managers
{
    public class PersonAIManager : Manager<PersonAIManager>
    {
        private ObservedList<PersonAI> _personAIs;
        private ICombatManager _combatManager;

        protected override void OnLoad(Context context)
        {
            _personAIs = context.RegisterGameObjectType<PersonAI>();
        }

        protected override void OnInit(Context context)
        {
            _combatManager = context.Get<ICombatManager>();
        }

        protected override void FixedProcess()
        {
            if (_combatManager.State != CombatState.Run) return;
            for (int i = 0; i < _personAIs.Count; i++)
            {
                _personAIs[i].Process();
            }
        }

        protected override void OnUnload(Context context)
        {
            context.UnregisterGameObjectType<PersonAI>();
        }
    }
}
