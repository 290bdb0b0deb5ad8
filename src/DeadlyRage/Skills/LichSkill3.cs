/*
 * Casts an area fear. After it locks interruption and plays the animation, at _actTime it picks a
 * spot ahead of the caster and creates an effect container there. The container carries an
 * AreaAttachBuffEffect built from the effect fields: duration, range, act time, the buff with its
 * duration, and the animation object. The skill itself then only waits for _duration and sets
 * _phase to -1.
 */
using UnityEngine;
using UnityEngine.Serialization;
using Sirenix.OdinInspector;
using TorvaRio.DeadlyRage.Combat;
using TorvaRio.DeadlyRage.Effects;

namespace TorvaRio.DeadlyRage.Skills
{
	[ CreateAssetMenu(fileName = "LichFear", menuName = "Data/Skill/LichFear")]
	public class LichSkill3 : Skill
	{
		#region Fields

		[ FormerlySerializedAs("duration")] [ SerializeField] private float _duration;
		[ FormerlySerializedAs("actTime")] [ SerializeField] private float _actTime;
		[ FormerlySerializedAs("range")] [ SerializeField] private float _range;
		[ FormerlySerializedAs("animationName")] [ SerializeField] private string _animationName;

		[ FormerlySerializedAs("effectDuration")] [ SerializeField] private float _effectDuration;
		[ FormerlySerializedAs("effectRange")] [ SerializeField] private float _effectRange;
		[ FormerlySerializedAs("effectActTime")] [ SerializeField] private float _effectActTime;
		[ FormerlySerializedAs("effectBuff")] [ SerializeField, Required] private Effect _effectBuff;
		[ FormerlySerializedAs("effectBuffDuration")] [ SerializeField] private float _effectBuffDuration;
		[ FormerlySerializedAs("effectAnimationObject")] [ SerializeField] private AnimationObject _effectAnimationObject;

		private ITargetsManager _targetsManager;
		private Effect _fearEffect;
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
					_source.View.SetAnimation(_animationName, false);
					_phase++;
					break;

				case 2:
					if (_totalTime >= _actTime)
					{
						IPerson person = _targetsManager.GetEnemyInDirection(_source.Position.x, _source.Direction, _range, _source.GroupId);
						Vector2 pos;

						// The spot is the found enemy's x. With no enemy it is the full _range
						// ahead, so x 5, _range 3 and a GetInt of 1 give 8. Either way, y stays at
						// the caster's height.
						if(person != null)
						{
							pos = new Vector2(person.Position.x, _source.Position.y);
						}
						else
						{
							pos = new Vector2(_source.Position.x + _range * _source.Direction.GetInt(), _source.Position.y);
						}

						// The area is placed at pos in a container of its own rather than attached
						// to the caster.
						EffectContainer effectContainer = EffectContainer.Create("AreaAttachBuffEffect", pos);
						_fearEffect = AreaAttachBuffEffect.Create(_effectDuration, _effectAnimationObject, _effectRange, _effectActTime, _effectBuff, _effectBuffDuration);
						effectContainer.AttachEffect(_fearEffect, ActionInfo);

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
