/*
 * A behaviour-tree integer value that counts persons selected either by group id or by tag,
 * passing the alive flag through to ITargetsManager. Only the field for the chosen select type is
 * shown in the inspector. Init must run first to fetch the manager.
 */
using TorvaRio.BehaviourTree;
using TorvaRio.DeadlyRage.Combat;
using Sirenix.OdinInspector;
using System;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.Triggers
{
	[Serializable]
	public class PersonCountOperation : FunctionValue<int>
	{
		[FormerlySerializedAs("selectType")]
		[SerializeField] private PersonsSelectType _selectType;
		[FormerlySerializedAs("groupId")]
		[ShowIf(nameof(_selectType), PersonsSelectType.ByGroupId)]
		[SerializeField] private int _groupId;
		[FormerlySerializedAs("personTag")]
		[ShowIf(nameof(_selectType), PersonsSelectType.ByTag)]
		[SerializeField] private string _personTag = string.Empty;
		[FormerlySerializedAs("alive")]
		[SerializeField] private bool _alive;

		private ITargetsManager _targetsManager;

		public override void Init(ITreeOwner tree, Context context)
		{
			base.Init(tree, context);
			_targetsManager = context.Get<ITargetsManager>();
		}

		public override bool CanGetValue()
		{
			// Always true, since counting needs no variable to resolve.
			return true;
		}

		public override int GetValue()
		{
			switch(_selectType)
			{
				case PersonsSelectType.ByGroupId:
					return _targetsManager.GetPersonGroup(_groupId, _alive).Count;
				case PersonsSelectType.ByTag:
					return _targetsManager.GetPersonsByTag(_personTag, _alive).Count;
				default:
					// Any select type other than the two handled here throws when evaluated.
					throw new Exception();
			}
		}

		public override string ToPrettyString()
		{
			// The argument shows the group id for group selection and the tag otherwise.
			return $"person count {_selectType}({(_selectType==PersonsSelectType.ByGroupId? _groupId.ToString() : _personTag)})";
		}
	}
}
