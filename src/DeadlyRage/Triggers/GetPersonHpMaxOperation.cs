/*
 * A behaviour-tree integer value that gives the maximum HP of the person named by a person
 * variable, looked up through ITargetsManager. Init must run before the other calls, because it
 * initializes the variable and fetches the manager. CanGetValue checks that the id resolves and
 * the person exists, and GetValue relies on that. Copy deep-copies the variable so copies don't
 * share it.
 */
using System;
using TorvaRio.BehaviourTree;
using TorvaRio.DeadlyRage.Combat;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.Triggers
{
	[Serializable]
	public class GetPersonHpMaxOperation : FunctionValue<int>
	{
		[FormerlySerializedAs("person")]
		[SerializeField] private PersonVar _person;

		private ITargetsManager _targetsManager;

		/// <summary>
		/// The constructor starts with a constant variable, so a new operation is never without
		/// one.
		/// </summary>
		public GetPersonHpMaxOperation()
		{
			_person = GenericVar<string, PersonVar>.CreateConstant();
		}

		public override void Init(ITreeOwner tree, Context context)
		{
			base.Init(tree, context);
			_person.Init(tree, context);
			_targetsManager = context.Get<ITargetsManager>();
		}

		public override bool CanGetValue()
		{
			if(_person.CanGetValue(_tree, false))
			{
				string personId = _person.GetValue(_tree);
				if(null!=_targetsManager.GetPerson(personId))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Callers are expected to check CanGetValue first, since the lookup result is used without
		/// a null check.
		/// </summary>
		public override int GetValue()
		{
			string personId = _person.GetValue(_tree);
			IPerson person = _targetsManager.GetPerson(personId);
			return person.HpMax;
		}

		public override string ToPrettyString()
		{
			return $"HpMax of Person({_person.ToPrettyString()})";
		}

		public override object Copy()
		{
			GetPersonHpMaxOperation copy = (GetPersonHpMaxOperation)base.Copy();
			copy._person = _person.Copy();
			return copy;
		}

		/// <summary>
		/// If serialization left the variable null, a constant one is recreated before it is
		/// validated.
		/// </summary>
		public override void OnValidate()
		{
			if(_person==null)
			{
				_person = GenericVar<string, PersonVar>.CreateConstant();
			}
			_person.OnValidate();
		}
	}
}
