/*
 * A behaviour-tree condition that counts the persons picked by group id or by tag, passing its
 * alive flag to the targets manager lookup. It returns Running until that count is at or below the
 * threshold, then Success. The lookup is repeated on every Update, so the node reacts as persons
 * are added or removed.
 */
using System;
using Sirenix.OdinInspector;
using TorvaRio.BehaviourTree;
using TorvaRio.DeadlyRage.Combat;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.Triggers
{
    [Serializable]
    [NodeInfo(category = "Action/Triggers/", icon = "OnPersonCount")]
    public class OnPersonCount : ActionNode
    {
        [FormerlySerializedAs("selectType")] [SerializeField] private PersonsSelectType _selectType;
        [FormerlySerializedAs("groupId")] [SerializeField] [ShowIf(nameof(_selectType), PersonsSelectType.ByGroupId)] private int _groupId;
        [FormerlySerializedAs("personTag")] [SerializeField] [ShowIf(nameof(_selectType), PersonsSelectType.ByTag)] private string _personTag = string.Empty;

        [FormerlySerializedAs("count")] [SerializeField] private int _count;
        [FormerlySerializedAs("alive")] [SerializeField] private bool _alive;

        private ITargetsManager _targetsManager;

        /// <summary>
        /// The label shows the group id or the tag, depending on the selection type.
        /// </summary>
        public override string Name => $"On person count {_selectType}({(_selectType == PersonsSelectType.ByGroupId ? _groupId.ToString() : _personTag)}) <= {_count}";

        public override void Init(Context context) => _targetsManager = context.Get<ITargetsManager>();

        public override Status Update()
        {
            int count;
            switch (_selectType)
            {
                case PersonsSelectType.ByGroupId:
                    count = _targetsManager.GetPersonGroup(_groupId, _alive).Count;
                    break;
                case PersonsSelectType.ByTag:
                    count = _targetsManager.GetPersonsByTag(_personTag, _alive).Count;
                    break;
                // A select type other than the two handled throws, so the node never works from a
                // made-up count.
                default: throw new Exception();
            }
            
            // Example: with a threshold of 2, three selected persons give Running and two give
            // Success; a threshold of 0 waits until none are selected.
            return count <= _count ? Status.Success : Status.Running;
        }
    }
}
