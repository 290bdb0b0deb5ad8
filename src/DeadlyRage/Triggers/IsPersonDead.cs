/*
 * Behaviour-tree condition that succeeds when the person with _personId is dead or cannot be
 * found. It fails only for a found person who is alive.
 */
using System;
using TorvaRio.BehaviourTree;
using TorvaRio.DeadlyRage.Combat;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.Triggers
{
	[Serializable, NodeInfo(category = "Condition/Triggers/", icon = "IsPersonDead")]
    public class IsPersonDead : ActionNode
	{
		[FormerlySerializedAs("personId"), SerializeField]
		private string _personId = string.Empty;
		
		private ITargetsManager _targetsManager;
		
		public override string Name => $"Is {_personId} dead";

		public override void Init(Context context)
		{
			_targetsManager = context.Get<ITargetsManager>();
		}

		public override Status Update()
		{
			IPerson person = _targetsManager.GetPerson(_personId);
			// A missing id counts as dead, so it never produces an Error.
			return person == null || person.IsDead() ? Status.Success : Status.Failure;
		}
	}
}
