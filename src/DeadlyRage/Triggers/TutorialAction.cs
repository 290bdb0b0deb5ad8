/*
 * Behaviour-tree action that passes a tutorial command to the ITutorialManager fetched in Init and
 * then succeeds. SetItemType is the one command it handles, forwarding the chosen item type.
 */
using TorvaRio.BehaviourTree;
using TorvaRio.DeadlyRage.Combat;
using System;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.Triggers
{
    [Serializable]
    [NodeInfo(category = "Action/Menu/")]
    public class TutorialAction : ActionNode
    {
        [FormerlySerializedAs("type")] [SerializeField]
        private TutorialActionType _type = TutorialActionType.SetItemType;

        /// <summary>
        /// Read only for the SetItemType command.
        /// </summary>
        [FormerlySerializedAs("itemType")] [SerializeField]
        private ItemType _itemType;
        
        private ITutorialManager _tutorialManager;

        public override string Name => $"Tutorial action {_type} {_itemType}";

        public override void Init(Context context)
        {
            _tutorialManager = context.Get<ITutorialManager>();
        }

        public override Status Update()
        {
            // Any other type value does nothing and still returns Success.
            switch (_type)
            {
                case TutorialActionType.SetItemType:
                    _tutorialManager.SetItemType(_itemType);
                    break;
            }

            return Status.Success;
        }
    }
}
