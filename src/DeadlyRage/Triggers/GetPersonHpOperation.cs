/*
 * A behaviour-tree integer value that gives the current HP of the person named by a person
 * variable, either raw or as a percent of HpMax. Init must run first to set up the variable and
 * fetch ITargetsManager. CanGetValue confirms that the person exists, and GetValue relies on that.
 * Copy deep-copies the variable.
 */
using System;
using TorvaRio.BehaviourTree;
using TorvaRio.DeadlyRage.Combat;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.Triggers
{
	[Serializable]
	public class GetPersonHpOperation : FunctionValue<int>
	{
		[FormerlySerializedAs("person")]
		[SerializeField] private PersonVar _person;
		[FormerlySerializedAs("percent")]
		[SerializeField] private bool _percent;

		private ITargetsManager _targetsManager;

		/// <summary>
		/// The default constant variable keeps _person set from construction.
		/// </summary>
		public GetPersonHpOperation()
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

		public override int GetValue()
		{
			string personId = _person.GetValue(_tree);
			IPerson person = _targetsManager.GetPerson(personId);
			// The percent is truncated toward zero. For example, Hp 37 with HpMax 80 gives 3700 /
			// 80 = 46.25, which becomes 46.
			return _percent ? (int)(person.Hp * 100f / person.HpMax) : person.Hp;
		}

		public override string ToPrettyString()
		{
			// Renders as "Hp" or "Hp%" depending on the percent flag.
			return $"Hp{(_percent?"%":string.Empty)} of Person({_person.ToPrettyString()})";
		}

		public override object Copy()
		{
			GetPersonHpOperation copy = (GetPersonHpOperation)base.Copy();
			copy._person = _person.Copy();
			return copy;
		}

		/// <summary>
		/// Restores a constant variable if serialization left it null, then validates it.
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
