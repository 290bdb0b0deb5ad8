/*
 * Performs a rush attack. The caster becomes immortal, and at _startMoveTime it gets a move effect
 * that carries it _moveRange over _moveTime along its facing. On every update of the move window
 * it damages new enemies ahead and heals new allies, handling each person once through _personIds,
 * and carries the struck enemies along. At _moveEndTime immortality ends, the move is dispelled
 * and a skill-hit event is raised. OnInterrupt undoes immortality and the move according to the
 * phase reached.
 */
using TorvaRio.DeadlyRage.Combat;
using TorvaRio.DeadlyRage.Effects;
using TorvaRio.Utilities;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.Skills
{
	[ CreateAssetMenu(fileName = "VincentRush", menuName = "Data/Skill/VincentRush")]
	public class KnightSkill1 : Skill
	{
		#region Fields

		[ FormerlySerializedAs("duration")] [ SerializeField] private float _duration;
		[ FormerlySerializedAs("moveRange")] [ SerializeField] private float _moveRange;
		[ FormerlySerializedAs("range")] [ SerializeField] private float _range;
		[ FormerlySerializedAs("damagePct")] [ SerializeField] private float _damagePct;
		[ FormerlySerializedAs("healHpPct")] [ SerializeField] private float _healHpPct;
		[ FormerlySerializedAs("dropRange")] [ SerializeField] private float _dropRange;
		[ FormerlySerializedAs("dropTime")] [ SerializeField] private float _dropTime;
		[ FormerlySerializedAs("interruptTime")] [ SerializeField] private float _interruptTime;
		[ FormerlySerializedAs("animationName")] [ SerializeField] private string _animationName;
		[ FormerlySerializedAs("moveTime")] [ SerializeField] private float _moveTime;
		[ FormerlySerializedAs("startMoveTime")] [ SerializeField] private float _startMoveTime;

		private float _moveEndTime;
		private Effect _moveEffect;
		private ITargetsManager _targetsManager;
		private List<string> _personIds = new List<string>();

		#endregion

		#region Base methods

		protected override void OnInit(Context context)
		{
			_targetsManager = context.Get<ITargetsManager>();
			// This is the absolute time at which the rush stops: a start of 0.2 and a move time of
			// 0.5 give 0.7.
			_moveEndTime = _startMoveTime + _moveTime;
		}

		protected override void OnUpdate(float deltaTime)
		{
			switch (_phase)
			{
				case 1:
					_source.SetImmortal(true);
					IsInterruptible = false;
					AddProcess(new CanInterruptProcess(this, _interruptTime));
					_source.View.SetAnimation(_animationName, false);
					_phase++;
					break;
				case 2:
					if (_totalTime >= _startMoveTime)
					{
						// Speed is _moveRange / _moveTime, signed by facing, so 3 over 0.5 gives
						// 6.
						_moveEffect = MoveEffect.Create(-1, _moveRange / _moveTime * _source.Direction.GetInt());
						_source.AttachEffect(_moveEffect, ActionInfo);
						_phase++;
					}
					break;
				case 3:
					ApplyDamage();
					ApplyHeal();

					if (_totalTime >= _moveEndTime)
					{
						_source.SetImmortal(false);
						_phase++;
						_moveEffect.Dispel();
						_eventManager.TriggerEvent(new PersonSkillHitEventData() {sourceId = _source.Id, sourceGroupId = _source.GroupId, skillName = name});
					}
					break;

				case 4:
					if (_totalTime >= _duration)
					{
						_phase = -1;
					}
					break;
			}
		}

		/// <summary>
		/// Both modifiers add to the serialized value, so changes build up across calls and carry
		/// into later casts.
		/// </summary>
		public void ChangeDamagePct(float value)
		{
			_damagePct += value;
		}

		public void ChangeHealHpPct(int value)
		{
			_healHpPct += value;
		}
		#endregion

		#region Private methods

		private void ApplyDamage()
		{
			List<IPerson> persons = _targetsManager.GetEnemiesInDirectionZone(_source.Position.x, _source.Direction, _range, _source.GroupId);

			foreach (IPerson person in persons)
			{
				// _personIds is shared with ApplyHeal, so each person is damaged or healed only
				// once until OnInterrupt empties the list.
				if (_personIds.Contains(person.Id))
				{
					continue;
				}

				_personIds.Add(person.Id);

				int damage = MathUtils.GetPercentInt(_source.Damage, _damagePct);
				person.ApplyDamage(damage, ActionInfo);

				// With _dropTime at 0, the target is carried only for the rest of the rush. For
				// example, _moveEndTime 0.7 at _totalTime 0.4 gives 0.3.
				float time = _dropTime != 0 ? _dropTime : _moveEndTime - _totalTime;
				// One caught as the rush ends is hit but not carried.
				if (time <= 0)
				{
					continue;
				}
				// Scaling keeps the speed at _dropRange / _moveTime. With _dropRange 2, _moveTime
				// 0.5 and time 0.3, the range is 1.2 and the speed is 4, the same speed as a
				// target caught at the start.
				float dropRange = _dropTime != 0 ? _dropRange : _dropRange * time / _moveTime;
				float speed = dropRange / time * _source.Direction.GetInt();
				Effect effect = DropEffect.Create(time, speed);

				person.AttachEffect(effect, ActionInfo);
			}
		}

		private void ApplyHeal()
		{
			// A zero percentage skips the ally query entirely.
			if(_healHpPct == 0)
			{
				return;
			}

			List<IPerson> persons = _targetsManager.GetPersonsInDirectionZone(_source.Position.x, _source.Direction, _range, _source.GroupId, PersonSelectType.Ally, _source.Id);

			foreach (IPerson person in persons)
			{
				if (_personIds.Contains(person.Id))
				{
					continue;
				}

				_personIds.Add(person.Id);

				person.ApplyHeal(MathUtils.GetPercentInt(person.HpMax, _healHpPct), ActionInfo);
			}
		}

		protected override void OnInterrupt()
		{
			// Immortality is switched on in phase 1, so an interrupt in phase 2 or 3 must switch
			// it off. The move effect exists only in phase 3.
			if (_phase == 2 || _phase == 3)
			{
				_source.SetImmortal(false);
			}

			if (_phase == 3)
			{
				_moveEffect.Dispel();
			}

			_personIds.Clear();
		}
		#endregion
	}
}
