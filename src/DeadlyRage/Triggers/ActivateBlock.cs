/*
 * A tree action that looks up a block by id through the targets manager and sets it active or
 * inactive. It fails with an error status when the id matches no block.
 */
using TorvaRio.BehaviourTree;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.Triggers
{
    [NodeInfo(category = "Action/Triggers/", icon = "ActivateBlock")]
    [System.Serializable]
    public class ActivateBlock : ActionNode
    {
        [FormerlySerializedAs("blockId")]
        [SerializeField] private string _blockId = string.Empty;
        [FormerlySerializedAs("active")]
        [SerializeField] private bool _active;

        private TorvaRio.DeadlyRage.Combat.ITargetsManager _targetsManager;
        public override string Name => $"{(_active ? "Activate" : "Deactivate")} Block({_blockId})";

        public override void Init(Context context)
        {
            _targetsManager = context.Get<TorvaRio.DeadlyRage.Combat.ITargetsManager>();
        }
        
        public override Status Update()
        {
            var block = _targetsManager.GetBlock(_blockId);
            if (block == null)
            {
                return Status.Error(id, $"Block({_blockId}) not found");
            }

            // The configured flag is written every time the node runs. The node never reads the
            // block's current state.
            block.SetActive(_active);

            return Status.Success;
        }
    }
}
