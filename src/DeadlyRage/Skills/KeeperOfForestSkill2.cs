/*
 * Performs a single-target strike with knockback. After it locks interruption and plays the
 * animation, at _damageTime it asks for one enemy within _range in the caster's facing direction.
 * It damages that enemy by _damagePct of the caster's Damage and attaches a drop effect, then
 * waits for _duration before ending at phase -1. If no enemy is found the phase still advances, so
 * the strike is spent without a hit.
 */
using TorvaRio.DeadlyRage.Combat;
using TorvaRio.DeadlyRage.Effects;
using TorvaRio.Utilities;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.Skills
{
	[ CreateAssetMenu(fileName = "KeeperOfForestSparta", menuName = "Data/Skill/KeeperOfForestSparta")]
	public class KeeperOfForestSkill2 : Skill
	{
		#region Fields

		[ FormerlySerializedAs("duration")] [ SerializeField] private float _duration;
		[ FormerlySerializedAs("range")] [ SerializeField] private float _range;
		[ FormerlySerializedAs("damageTime")] [ SerializeField] private float _damageTime;
		[ FormerlySerializedAs("dropRange")] [ SerializeField] private float _dropRange; 
		[ FormerlySerializedAs("dropTime")] [ SerializeField] private float _dropTime; 
		[ FormerlySerializedAs("damagePct")] [ SerializeField] private float _damagePct;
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
						IPerson person = _targetsManager.GetEnemyInDirection(_source.Position.x, _source.Direction, _range, _source.GroupId);

						if(person != null)
						{
							int damage = MathUtils.GetPercentInt(_source.Damage, _damagePct);
							person.ApplyDamage(damage, ActionInfo);

							// The knockback follows the caster's facing, not the side the target
							// is on. For example, _dropRange 2 over _dropTime 0.4 gives 5 per unit
							// time, multiplied by Direction.GetInt().
							float speed = _dropRange / _dropTime * _source.Direction.GetInt();
							person.AttachEffect(DropEffect.Create(_dropTime, speed), ActionInfo);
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
