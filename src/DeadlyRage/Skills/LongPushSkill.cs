/*
 * Channels repeated pulses in front of the caster. An intro animation is chained to a looping one,
 * and the skill waits until _healTime. Then, every _healPeriod, it gives fury to the caster and
 * heals and pushes the enemies ahead. After _repeatCount pulses it plays a closing animation and
 * waits for _duration. _waitTime and _repeatIndex carry the pulse schedule across updates and are
 * reset in OnInterrupt.
 */
using TorvaRio.DeadlyRage.Combat;
using TorvaRio.DeadlyRage.Effects;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.Skills
{
	[ CreateAssetMenu(fileName = "LongPushSkill", menuName = "Data/Skill/LongPushSkill")]
	public class LongPushSkill : Skill
	{
		#region Fields

		[ FormerlySerializedAs("duration")] [ SerializeField] private float _duration;
		[ FormerlySerializedAs("healTime")] [ SerializeField] private float _healTime; 
		[ FormerlySerializedAs("repeatCount")] [ SerializeField] private int _repeatCount;
		[ FormerlySerializedAs("healPeriod")] [ SerializeField] private float _healPeriod;
		[ FormerlySerializedAs("interruptTime")] [ SerializeField] private float _interruptTime;
		[ FormerlySerializedAs("range")] [ SerializeField] private float _range;
		[ FormerlySerializedAs("dropRange")] [ SerializeField] private float _dropRange;
		[ FormerlySerializedAs("dropRangeRandom")] [ SerializeField] private float _dropRangeRandom;
		[ FormerlySerializedAs("dropTime")] [ SerializeField] private float _dropTime;
		[ FormerlySerializedAs("heal")] [ SerializeField] private int _heal;
		[ FormerlySerializedAs("addFury")] [ SerializeField] private int _addFury;
		[ FormerlySerializedAs("animationNames")] [ SerializeField] private string[] _animationNames;

		private ITargetsManager _targetsManager;
		private float _waitTime;
		private float _repeatIndex;
		#endregion

		#region Methods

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
					AddProcess(new CanInterruptProcess(this, _interruptTime));
					_source.View.SetAnimation(_animationNames[ 0 ], false);
					// _animationNames needs three entries: the intro, the loop, and the closing
					// animation played after the last pulse.
					_source.View.AddAnimation(_animationNames[ 1 ], true);

					_phase++;
					break;

				case 2:
					if (_totalTime >= _healTime)
					{
						_phase++;
					}
					break;

				case 3:
					// _waitTime starts at 0, so the first pulse fires on the first update in this
					// phase. For example, a period of 0.5 and a count of 3 give pulses on entry,
					// then at +0.5 and +1.0.
					_waitTime -= deltaTime;
					if (_waitTime <= 0)
					{
						if (_addFury != 0)
						{
							_source.ChangeFury(_addFury);
						}

						List<IPerson> targets = _targetsManager.GetEnemiesInDirectionZone(_source.Position.x, _source.Direction, _range, _source.GroupId);

						foreach (IPerson target in targets)
						{
							if (_heal != 0)
							{
								// The heal is a flat amount, applied to each enemy the zone query
								// returns.
								target.ApplyHeal(_heal, ActionInfo);
							}

							if (_dropTime != 0)
							{
								// Random.Range with floats includes both ends, so the range runs
								// from _dropRange to _dropRange + _dropRangeRandom. For example, 2
								// to 3 over _dropTime 0.5 gives a speed of 4 to 6, signed by
								// facing.
								target.AttachEffect(DropEffect.Create(_dropTime, (_dropRange + Random.Range(0, _dropRangeRandom)) / _dropTime * _source.Direction.GetInt()), ActionInfo);
							}
						}

						_waitTime = _healPeriod;
						_repeatIndex++;
						
						if (_repeatIndex >= _repeatCount)
						{
							_source.View.SetAnimation(_animationNames[ 2 ], false);
							_phase++;
						}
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

		protected override void OnInterrupt()
		{
			_waitTime = 0;
			_repeatIndex = 0;
		}
		#endregion
	}
}
