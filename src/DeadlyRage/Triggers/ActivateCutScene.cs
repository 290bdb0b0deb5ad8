/*
 * A tree action that starts or ends the combat cutscene through the cutscene manager cached by
 * Init, depending on _active.
 */
using TorvaRio.BehaviourTree;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.Triggers
{
    [NodeInfo(category = "Action/Triggers/", icon = "ActivateCutScene")]
    [System.Serializable]
    public class ActivateCutScene : ActionNode
    {
        [FormerlySerializedAs("active")]
        [SerializeField] private bool _active;
        [FormerlySerializedAs("skipMsg")]
        [SerializeField] private string _skipMsg = string.Empty;

        private TorvaRio.DeadlyRage.Combat.ICombatCutsceneManager _combatCutsceneManager;
        public override string Name => $"{(_active ? "Activate" : "Deactivate")} cutscene";

        public override void Init(Context context)
        {
            _combatCutsceneManager = context.Get<TorvaRio.DeadlyRage.Combat.ICombatCutsceneManager>();
        }
        
        public override Status Update()
        {
            if (_active)
            {
                // The skip message is passed only when starting a cutscene. Ending one ignores it.
                _combatCutsceneManager.StartCutscene(_skipMsg);
            }
            else
            {
                _combatCutsceneManager.EndCutscene();
            }

            // There is no failure path. Once Init has cached the manager, Update reports Success.
            return Status.Success;
        }
    }
}
