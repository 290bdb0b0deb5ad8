using UnityEngine;

namespace TorvaRio.DeadlyRage
{
	/// <summary>
	/// Asks the audio manager to play a one-shot sound effect.
	/// </summary>
	public struct PlaySound
	{
		public AudioClip sound;
	}
}
