/*
 * Changes the target's move speed by a fixed amount for the effect's duration. When an animation
 * name is given, it also registers that name under "move" on the view. Detach subtracts the same
 * speed and removes the name, so each attach must be matched by a detach.
 */
using UnityEngine;

namespace TorvaRio.DeadlyRage.Effects
{
	[CreateAssetMenu(fileName = "WalkingEffect", menuName = "Data/Effect/WalkingEffect")]
	public class WalkingEffect : Effect
	{
		[SerializeField] private string animationName;
		[SerializeField] private float speed;
		
		public static WalkingEffect Create(float time, float speed, string animationName)
		{
			WalkingEffect instance = CreateInstance<WalkingEffect>();
			instance.Name = nameof(WalkingEffect);
			instance.duration = time;
			instance.speed = speed;
			instance.animationName = animationName;
			instance.attachOnImmortal = true;
			return instance;
		}
		
		protected override void OnAttach(Context context)
		{
			// Speed is a change, not an absolute value: for example, +2 on attach and -2 on
			// detach.
			_target.ChangeMoveSpeed(speed);
			if(animationName != string.Empty)
			{
				_target.View.AddAnimationName("move", animationName);
			}
		}

		protected override void OnUpdate(float deltaTime)
		{
		}

		protected override void OnDetach()
		{
			_target.ChangeMoveSpeed(-speed);
			if(animationName != string.Empty)
			{
				_target.View.RemoveAnimationName("move", animationName);
			}
		}
	}
}
