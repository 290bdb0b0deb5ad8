/*
 * A tree action that looks up a camera border by id through the targets manager and calls
 * SetActive on it with the configured flag. It fails with an error status when the id matches
 * nothing.
 */
using TorvaRio.BehaviourTree;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.Triggers
{
    [NodeInfo(category = "Action/Triggers/")]
    [System.Serializable]
    public class ActivateCameraBorder : ActionNode
    {
        [FormerlySerializedAs("cameraBorderId")]
        [SerializeField] private string _cameraBorderId = string.Empty;
        [FormerlySerializedAs("active")]
        [SerializeField] private bool _active;

        private TorvaRio.DeadlyRage.Combat.ITargetsManager _targetsManager;
        public override string Name => $"{(_active ? "Activate" : "Deactivate")} CameraBorder({_cameraBorderId})";

        public override void Init(Context context)
        {
            _targetsManager = context.Get<TorvaRio.DeadlyRage.Combat.ITargetsManager>();
        }
        
        public override Status Update()
        {
            var cameraBorder = _targetsManager.GetCameraBorder(_cameraBorderId);
            if (cameraBorder == null)
            {
                // Only the lookup can fail. Once a border is found, the node reports Success.
                return Status.Error(id, $"CameraBorder({_cameraBorderId}) not found");
            }

            cameraBorder.SetActive(_active);

            return Status.Success;
        }
    }
}
