/*
 * Kills its target through Dead(true) once the elapsed time reaches the duration passed to Create.
 * Attach and detach do nothing.
 */
using UnityEngine;

namespace TorvaRio.DeadlyRage.Effects
{
	public class SuicideEffect : Effect
	{
		public static SuicideEffect Create(float duration)
		{
			SuicideEffect instance = CreateInstance<SuicideEffect>();
			instance.Name = nameof(SuicideEffect);
			instance.duration = duration;
			instance.attachOnImmortal = true;
			return instance;
		}
		
		protected override void OnAttach(Context context)
		{
		}

		protected override void OnDetach()
		{
		}

		protected override void OnUpdate(float deltaTime)
		{
			if(_totalTime >= duration)
			{
				_target.Dead(true);
			}
		}
	}
}
