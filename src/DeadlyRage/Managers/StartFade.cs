using System;

namespace TorvaRio.DeadlyRage
{
	/// <summary>
	/// Asks the screen fader to fade to black, or from black when fromBlack is set, and then to
	/// call onEnd.
	/// </summary>
	public struct StartFade
	{
		public Action onEnd;
		public bool fromBlack;
	}
}
