/*
 * While attached, listens for PersonHitEventData. When a hit's actionSourceName equals the
 * target's Id and the hit person allows vampirism, it adds damage times healPerDamage to a running
 * total. Each update heals the target by the whole part of that total and keeps the fraction, so
 * small amounts from single hits still add up. The listener is added on attach and removed on
 * detach.
 */
using TorvaRio.DeadlyRage.Combat;
using UnityEngine;

namespace TorvaRio.DeadlyRage.Effects
{
	public class VampirismEffect : Effect
	{
		private float _healPerDamage;

		/// <summary>
		/// Heal earned but not yet applied; it can hold a fraction.
		/// </summary>
		private float _value;

		private ITargetsManager _targetsManager;

		private IEventManager _eventManager;
		
		public static VampirismEffect Create(float time, float healPerDamage, string[] animationNames)
		{
			VampirismEffect instance = CreateInstance<VampirismEffect>();
			instance.Name = nameof(VampirismEffect);
			instance.duration = time;
			instance._healPerDamage = healPerDamage;
			instance.attachOnImmortal = true;
			instance.animationNames = animationNames;
			instance.detachEffectWithSameName = true;
			return instance;
		}
		
		protected override void OnAttach(Context context)
		{
			_targetsManager = context.Get<ITargetsManager>();
			_eventManager = context.Get<IEventManager>();
			_eventManager.AddListener<PersonHitEventData>(OnNotify, true);
		}

		protected override void OnDetach()
		{
			_eventManager.RemoveListener<PersonHitEventData>(OnNotify);
		}
		
		protected override void OnUpdate(float deltaTime)
		{
			if(_value >= 1f)
			{
				ActionInfo actionInfo = new ActionInfo()
				{
					sourcePosition = _target.Position.x,
					sourceId = _sourceInfo.sourceId,
					actionName = Name,
					groupId = _sourceInfo.groupId,
					healAnimation = true
				};
				_target.ApplyHeal((int)_value, actionInfo);
				// For example, a total of 2.7 heals 2 and keeps 0.7 for later hits.
				_value %= 1f;
			}
		}

		public void OnNotify(PersonHitEventData eventData)
		{
			if (eventData.actionSourceName == _target.Id)
			{
				IPerson person = _targetsManager.GetPerson(eventData.personId);
				if (person.Data.canVampireFrom)
				{
					_value += (eventData.damage * _healPerDamage);
				}
			}
		}
	}
}
