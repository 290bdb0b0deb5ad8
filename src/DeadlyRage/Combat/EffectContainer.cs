/*
 * Hosts one Effect on its own GameObject. Create builds the object with an AudioSource and an
 * InterpolatedTransform. AttachEffect must then run: it fetches the combat manager and registers
 * the container as interpolatable and as an EffectContainer. Process runs once per fixed step; it
 * slides the object horizontally, advances the effect, and destroys the object once the effect
 * ends. OnDestroy undoes both registrations and destroys the effect as well.
 */
using TorvaRio.DeadlyRage.Effects;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.Combat
{
	public class EffectContainer : MonoBehaviour, ICanInterpolte
	{
		[FormerlySerializedAs("effect")]
		[SerializeField] private Effect _effect;

		private float _moveSpeed;
		private AudioSource _audioSource;
		private ICombatManager _combatManager;
		private InterpolatedTransform _interpolatedTransform;

		public float X => transform.position.x;
		public float Y => transform.position.y;
		public float MoveSpeed {get => _moveSpeed; set => _moveSpeed=value;}

		/// <summary>
		/// Only Create assigns the audio source and interpolated transform, so a container added
		/// any other way lacks them.
		/// </summary>
		static public EffectContainer Create(string name, Vector2 position)
		{
			GameObject gameObject = new GameObject(name);
			EffectContainer container = gameObject.AddComponent<EffectContainer>();
			container.transform.position = position;
			container._audioSource = gameObject.AddComponent<AudioSource>();
			container._interpolatedTransform = new InterpolatedTransform(container.transform);
			return container;
		}

		public void AttachEffect(Effect effect, ActionInfo actionInfo)
		{
			Context context = Context.Instance;
			IAudioManager audioManager = context.Get<IAudioManager>();
			// Routes this container's sounds through the audio manager's sound-effects mixer
			// group.
			_audioSource.outputAudioMixerGroup = audioManager.SoundEffectsMixerGroup;
			_combatManager = context.Get<ICombatManager>();
			context.AddGameObject<ICanInterpolte>(this);
			context.AddGameObject<EffectContainer>(this);
			// SourceInfo is set before Attach, so the effect already has it during attachment.
			effect.SourceInfo = actionInfo;
			_effect = effect;
			effect.Attach(this, _combatManager);
		}

		public void Process()
		{
			// MoveSpeed is in units per second. For example, speed 4 with a 0.02 fixed step moves
			// the object 0.08 units right.
			if(_moveSpeed!=0)
			{
				this.transform.position += new Vector3(_moveSpeed*_combatManager.FixedDeltaTime, 0);
			}
			_effect.Process(_combatManager.FixedDeltaTime);
			if(_effect.IsEnd)
			{
				// Unity defers this destruction to the end of the frame, and OnDestroy then cleans
				// up.
				Destroy(gameObject);
			}
		}

		private void OnDestroy()
		{
			Context.Instance.RemoveGameObject<ICanInterpolte>(this);
			Context.Instance.RemoveGameObject<EffectContainer>(this);
			Destroy(_effect);
		}

		public void PlaySound(AudioClip clip, float delay=0,  bool loop=false)
		{
			_audioSource.clip = clip;
			_audioSource.loop = loop;
			_audioSource.PlayDelayed(delay);
		}

		/// <summary>
		/// These three members only forward to the interpolated transform for the Context's
		/// interpolation pass.
		/// </summary>
		void ICanInterpolte.SaveState()
		{
			_interpolatedTransform.SaveState();
		}

		void ICanInterpolte.Interpolate(float interpolationFactor)
		{
			_interpolatedTransform.Interpolate(interpolationFactor);
		}

		void ICanInterpolte.ReturnNormalState()
		{
			_interpolatedTransform.ReturnNormalState();
		}
	}
}
