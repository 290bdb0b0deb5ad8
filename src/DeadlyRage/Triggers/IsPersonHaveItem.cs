/*
 * Behaviour-tree condition that tests what item a person holds. With an ItemData assigned, it
 * succeeds only when the person's item of that data's Type has the same asset name. With no
 * ItemData, it succeeds when the person holds any item of _itemType. A missing person is an Error.
 */
using System;
using TorvaRio.BehaviourTree;
using TorvaRio.DeadlyRage.Combat;
using TorvaRio.DeadlyRage.Effects;
using TorvaRio.DeadlyRage.Items;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.Triggers
{
    [Serializable, NodeInfo(category = "Condition/Triggers/")]
    public class IsPersonHaveItem : ConditionNode
    {
        [FormerlySerializedAs("personId"), SerializeField]
        private string _personId = string.Empty;

        [FormerlySerializedAs("item"), SerializeField]
        private ItemData _item;
        
        /// <summary>
        /// Read only when _item is empty. An assigned _item takes priority, and its own Type is
        /// used for the lookup instead.
        /// </summary>
        [FormerlySerializedAs("itemType"), SerializeField]
        private ItemType _itemType;
        
        private ITargetsManager _targetsManager;
        
        public override string Name => $"Is {_personId} have Item({(_item == null ? _itemType.ToString() : _item.ToString())})";

        public override void Init(Context context)
        {
            _targetsManager = context.Get<ITargetsManager>();
        }

        public override Status Update()
        {
            IPerson person = _targetsManager.GetPerson(_personId);
            if (person == null) {
                return Status.Error(id, $"Person({_personId}) not found");
            }

            if (_item != null) {
                var item = person.GetItem(_item.Type);
                if (item == null) {
                    return Status.Failure;
                }
                // Because matching is by name, a different ItemData asset with the same name also
                // passes.
                return item.Data.name == _item.name ? Status.Success : Status.Failure;
            }
            else {
                var item = person.GetItem(_itemType);
                // ReferenceEquals tests for a plain null reference and bypasses any overloaded ==
                // on the item type.
                return !ReferenceEquals(item, null) ? Status.Success : Status.Failure;
            }
        }
    }
}
