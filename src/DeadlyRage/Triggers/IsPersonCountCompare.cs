/*
 * Behaviour-tree condition that counts persons, either those in a group or those with a tag, and
 * compares the count with a FloatVar using _compareType. Update picks the lookup from _selectType,
 * then reads the FloatVar through the owning tree and truncates it to an int. Copy and OnValidate
 * make sure each node holds a usable _value.
 */
using System;
using TorvaRio.BehaviourTree;
using TorvaRio.DeadlyRage.Combat;
using TorvaRio.Utilities;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.Triggers
{
	[Serializable, NodeInfo(category = "Condition/Triggers/", icon = "IsPersonCountCompare")]
    public class IsPersonCountCompare : ActionNode
	{
		[FormerlySerializedAs("selectType"), SerializeField]
		private PersonsSelectType _selectType;

		/// <summary>
		/// ShowIf only hides the unused selector field in the inspector. Update reads just the
		/// field that matches _selectType.
		/// </summary>
		[FormerlySerializedAs("groupId"), SerializeField, ShowIf(nameof(_selectType), PersonsSelectType.ByGroupId)]
		private int _groupId;
		
		[FormerlySerializedAs("personTag"), SerializeField, ShowIf(nameof(_selectType), PersonsSelectType.ByTag)]
		private string _personTag = string.Empty;
		
		/// <summary>
		/// Passed to the lookups to choose which persons count.
		/// </summary>
		[FormerlySerializedAs("alive"), SerializeField]
		private bool _alive;
		
		[FormerlySerializedAs("compareType"), SerializeField]
		private CompareType _compareType = CompareType.LessAndEquals;

		[FormerlySerializedAs("value"), SerializeField]
		private FloatVar _value;
		
		private ITargetsManager _targetsManager;
		
		/// <summary>
		/// The label reads the group id for ByGroupId and the tag otherwise.
		/// </summary>
		public override string Name => $"[D]Is person count {_selectType}({(_selectType == PersonsSelectType.ByGroupId ? _groupId.ToString() : _personTag)}) {_compareType.ToPrettyString()} {_value.ToPrettyString()}";

		public override void Init(Context context)
		{
			_targetsManager = context.Get<ITargetsManager>();
		}

		public override Status Update()
		{
			int count;
			switch (_selectType) {
				case PersonsSelectType.ByGroupId:
					count = _targetsManager.GetPersonGroup(_groupId, _alive).Count;
					break;
				case PersonsSelectType.ByTag:
					count = _targetsManager.GetPersonsByTag(_personTag, _alive).Count;
					break;
				default:
					throw new Exception();
			}

			// The cast truncates toward zero: 2.9 compares as 2, and -0.5 as 0.
			var value = (int) _value.GetValue(Owner);
			return _compareType.Compare(count, value) ? Status.Success : Status.Failure;
		}

		/// <summary>
		/// Gives the copy the FloatVar returned by _value.Copy(), replacing the field as base.Copy
		/// left it.
		/// </summary>
		public override ActionNode Copy(BehaviourTreeData owner)
		{
			var copy = (IsPersonCountCompare) base.Copy(owner);
			copy._value = _value.Copy();
			return copy;
		}

		public override void OnValidate()
		{
			// Creates a constant FloatVar when none is set, since both Update and Name dereference
			// _value.
			if (_value == null) {
				_value = FloatVar.CreateConstant();
			}
		}
	}
}
