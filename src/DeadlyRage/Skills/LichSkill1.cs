/*
 * Summons a helper. On cast it adjusts fury, and at _spawnTime it spawns a random entry of
 * _spawnPersons _range ahead of the caster, in the caster's group, and records the new person's
 * id. OnPersonDead, subscribed in OnInit, removes the ids of summons that die. IsCastConditionTrue
 * uses that list to cap live summons at _personCount, and it also requires enough fury to cover
 * _costFury.
 */
using TorvaRio.DeadlyRage.Combat;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.Skills
{
	[ CreateAssetMenu(fileName = "LichSummon", menuName = "Data/Skill/LichSummon")]
	public class LichSkill1 : Skill
	{
		#region Fields

		[ FormerlySerializedAs("duration")] [ SerializeField] private float _duration;
		[ FormerlySerializedAs("range")] [ SerializeField] private float _range;
		[ FormerlySerializedAs("spawnPersons")] [ SerializeField] private PersonData[] _spawnPersons;
		[ FormerlySerializedAs("personCount")] [ SerializeField] private int _personCount;
		[ FormerlySerializedAs("spawnTime")] [ SerializeField] private float _spawnTime;
		[ FormerlySerializedAs("addFury")] [ SerializeField] private int _addFury;
		[ FormerlySerializedAs("costFury")] [ SerializeField] private int _costFury;
		[ FormerlySerializedAs("animationName")] [ SerializeField] private string _animationName;

		private ICombatManager _combatManager;
		private List<string> _spawnedPersonIds = new List<string>();
		#endregion

		#region Methods

		protected override void OnInit(Context context)
		{
			_combatManager = context.Get<ICombatManager>();
			_eventManager.AddListener<PersonDeadEventData>(OnPersonDead, true);
		}

		protected override void OnUpdate(float deltaTime)
		{
			switch (_phase)
			{
				case 1:
					IsInterruptible = false;
					_source.View.SetAnimation(_animationName, false);

					// The gain is applied before the cost, so with both set the net change is
					// _addFury - _costFury.
					if (_addFury != 0)
					{
						_source.ChangeFury(_addFury);
					}

					if (_costFury != 0)
					{
						_source.ChangeFury(-_costFury);
					}

					_phase++;
					break;

				case 2:
					if (_totalTime >= _spawnTime)
					{
						_phase++;

						// Random.Range with ints excludes the upper bound, so every index can be
						// picked. The array needs at least one entry.
						PersonData personData = _spawnPersons[ Random.Range(0, _spawnPersons.Length) ];

						// The spawn x is _range along the caster's facing: x 10, _range 2 and a
						// GetInt of -1 give 8.
						PersonInitData initData = new PersonInitData(string.Empty)
						{
							x = _source.Position.x + _range * _source.Direction.GetInt(),
							groupId = _source.GroupId,
							direction = _source.Direction,
							isSpawn = true
						};

						IPerson spawnedPerson = _combatManager.Spawn(personData, initData);
						// The id stays in this list until a matching death event removes it, and
						// it counts against _personCount until then.
						_spawnedPersonIds.Add(spawnedPerson.Id);

						_eventManager.TriggerEvent(new PersonSkillHitEventData() { sourceId = _source.Id, sourceGroupId = _source.GroupId, skillName = name });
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

		public override bool IsCastConditionTrue()
		{
			return _source.Fury >= _costFury && _spawnedPersonIds.Count < _personCount;
		}

		public void OnPersonDead(PersonDeadEventData data)
		{
			// Removes only the first matching id. Deaths of persons this skill did not spawn leave
			// the list unchanged.
			for (int i = 0; i < _spawnedPersonIds.Count; i++)
			{
				if (data.personId == _spawnedPersonIds[i])
				{
					_spawnedPersonIds.RemoveAt(i);
					break;
				}
			}
		}
		#endregion
	}
}
