/*
 * Behaviour-tree condition that succeeds when _targetsManager finds a person for _personId and
 * fails otherwise. A missing person gives a plain Failure, never an Error.
 */
using System;
using TorvaRio.BehaviourTree;
using TorvaRio.DeadlyRage.Combat;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.Triggers
{
	[Serializable, NodeInfo(category = "Condition/Triggers/", icon = "IsPersonExist")]
    public class IsPersonExist : ActionNode
	{
		[FormerlySerializedAs("personId"), SerializeField]
		private string _personId = string.Empty;
		
		private ITargetsManager _targetsManager;
		
		public override string Name => $"Is {_personId} exist";

		public override void Init(Context context)
		{
			_targetsManager = context.Get<ITargetsManager>();
		}

		public override Status Update()
		{
			IPerson person = _targetsManager.GetPerson(_personId);
			return person != null ? Status.Success : Status.Failure;
		}
	}
}
