/*
 * Runs a timed area stomp. OnUpdate steps through _phase: phase 1 locks interruption and starts
 * the animation, phase 2 waits for _damageTime and then hits and pushes every matching person
 * around the caster, and phase 3 waits for _duration, makes the skill interruptible again and sets
 * _phase to -1, which no case handles. The targets manager comes from the Context in OnInit, so
 * OnInit must run before the damage phase.
 */
using TorvaRio.DeadlyRage.Combat;
using TorvaRio.DeadlyRage.Effects;
using TorvaRio.Utilities;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.Skills
{
	[ CreateAssetMenu(fileName = "KeeperOfForestTrample", menuName = "Data/Skill/KeeperOfForestTrample")]
	public	class KeeperOfForestSkill1 : Skill
	{
		#region Fields

		[ FormerlySerializedAs("duration")] [ SerializeField] private float _duration;
		[ FormerlySerializedAs("range")] [ SerializeField] private float _range;
		[ FormerlySerializedAs("targetType")] [ SerializeField] private PersonSelectType _targetType;
		[ FormerlySerializedAs("damageTime")] [ SerializeField] private float _damageTime;
		[ FormerlySerializedAs("damagePct")] [ SerializeField] private float _damagePct;
		[ FormerlySerializedAs("pushRange")] [ SerializeField] private float _pushRange;
		[ FormerlySerializedAs("pushDistance")] [ SerializeField] private float _pushDistance;
		[ FormerlySerializedAs("pushDuration")] [ SerializeField] private float _pushDuration;
		[ FormerlySerializedAs("cameraShake")] [ SerializeField] private bool _cameraShake;
		[ FormerlySerializedAs("animationName")] [ SerializeField] private string _animationName;

		private ITargetsManager _targetsManager;

		#endregion

		#region Base methods

		protected override void OnInit(Context context)
		{
			_targetsManager = context.Get<ITargetsManager>();
		}

		protected override void OnUpdate(float deltaTime)
		{
			switch (_phase)
			{
				case 1:
					IsInterruptible = false;
					_source.View.SetAnimation(_animationName, false);
					_phase++;
					break;

				case 2:
					if (_totalTime >= _damageTime)
					{
						// The zone is centred on the caster's x and filtered by _targetType
						// relative to the caster's group. The caster's id is passed along with the
						// query.
						List<IPerson> persons = _targetsManager.GetPersonsInZone(_source.Position.x, _range, _source.GroupId, _targetType, _source.Id);
						// The same damage value goes to every person found, taken as _damagePct of
						// the caster's Damage.
						int damage = MathUtils.GetPercentInt(_source.Damage, _damagePct);

						foreach (IPerson person in persons)
						{
							person.ApplyDamage(damage, ActionInfo);
						}

						// With _pushRange at 0 the push reuses the damaged list. Otherwise a
						// second query decides who is pushed, so the pushed set and the damaged
						// set can differ.
						if (_pushRange != 0)
						{
							persons = _targetsManager.GetPersonsInZone(_source.Position.x, _pushRange, _source.GroupId, _targetType, _source.Id);
						}

						foreach (IPerson person in persons)
						{
							// Pushes away from the caster. Speed is distance over duration, so 3
							// over 0.5 gives 6, negated for anyone to the caster's left. A person
							// at exactly the caster's x is pushed in the positive direction.
							float speed = _pushDistance / _pushDuration * (person.Position.x - _source.Position.x < 0 ? -1 : 1);
							person.AttachEffect(DropEffect.Create(_pushDuration, speed), ActionInfo);
						}

						if (_cameraShake)
						{
							_eventManager.TriggerEvent(new CameraShakingEvent());
						}

						_phase++;
					}
					break;

				case 3:
					if (_totalTime >= _duration)
					{
						IsInterruptible = true;
						_phase = -1;
					}
					break;
			}
		}

		#endregion
	}
}
