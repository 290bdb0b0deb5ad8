/*
 * Toggles a self-buff. Each cast either attaches a copy of _effect or dispels the copy attached
 * earlier, and _buffStateAttached records which state the buff is in. Attaching happens in phase 2
 * at _actTime, while removing happens at once in phase 1. Both paths then wait until _duration
 * before setting _phase to -1.
 */
using TorvaRio.DeadlyRage.Effects;
using UnityEngine;
using UnityEngine.Serialization;
using Sirenix.OdinInspector;

namespace TorvaRio.DeadlyRage.Skills
{
	[ CreateAssetMenu(fileName = "KhorganBuff", menuName = "Data/Skill/KhorganBuff")]
	public class KhorganSkill1 : Skill
	{
		#region Fields

		[ FormerlySerializedAs("duration")] [ SerializeField] private float _duration;
		[ FormerlySerializedAs("actTime")] [ SerializeField] private float _actTime;

		[ FormerlySerializedAs("animationNames")] [ SerializeField] private string[] _animationNames;
		[ FormerlySerializedAs("interruptTime")] [ SerializeField] private float _interruptTime;

		[ FormerlySerializedAs("effect")] [ SerializeField, Required ] private Effect _effect;

		private Effect _attachedEffect;
		
		[ FormerlySerializedAs("canDetach")] [SerializeField] private bool _canDetach = true;
		
		private bool _buffStateAttached;

		#endregion

		#region Base methods

		public override bool IsCastConditionTrue()
		{
			// With _canDetach false the skill can be cast only while no buff is on, so it can
			// attach the buff but never remove it.
			return _canDetach || !_buffStateAttached;
		}

		protected override void OnUpdate(float deltaTime)
		{
			switch (_phase)
			{
				case 1:
					IsInterruptible = false;
					AddProcess(new CanInterruptProcess(this, _interruptTime));
					
					if (!_buffStateAttached)
					{
						// _animationNames needs at least two entries: index 0 for applying the
						// buff and index 1 for removing it.
						_source.View.SetAnimation(_animationNames[ 0 ], false);
						_phase = 2;
					}
					else
					{
						_attachedEffect.Dispel();
						_source.View.SetAnimation(_animationNames[ 1 ], false);
						_phase = 3;
					}
					break;

				case 2:
					if (_totalTime >= _actTime)
					{
						_attachedEffect = _effect.Copy(0, 0);
						// The flag is cleared by the copy's own DetachEvent, so the next cast
						// attaches again whenever that event fires.
						_attachedEffect.DetachEvent += () => { _buffStateAttached = false; };

						_source.AttachEffect(_attachedEffect, ActionInfo);
						_buffStateAttached = true;
						_phase = 4;
					}
					break;

				case 3:
					if (_totalTime >= _actTime)
					{
						_phase = 4;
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
		#endregion
	}
}
