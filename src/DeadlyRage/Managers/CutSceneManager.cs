/*
 * Holds a cut scene's settings for other code to read (text carousel position, background music,
 * text key) and starts the cut scene or background animation by playing the animator states
 * CutScene and Background. FormerlySerializedAs keeps values serialized under the earlier field
 * names.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.Managers
{
	public class CutSceneManager : Manager<CutSceneManager>
	{
		[FormerlySerializedAs("textCarouselPosition")] [SerializeField] private Vector2 _textCarouselPosition;
		[FormerlySerializedAs("backgroundMusic")] [SerializeField] private AudioClip _backgroundMusic;
		[FormerlySerializedAs("animator")] [SerializeField] private Animator _animator;
		[FormerlySerializedAs("textKey")] [SerializeField] private string _textKey;

		public Vector2 TextCarouselPosition => _textCarouselPosition;
		public AudioClip BackgroundMusic => _backgroundMusic;
		public string TextKey => _textKey;

		public void StartCutScene()
		{
			_animator.Play("CutScene");
		}
		public void PlayBackgroundAnimation()
		{
			_animator.Play("Background");
		}
	}
}
