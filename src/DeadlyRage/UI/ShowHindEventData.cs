using UnityEngine;

namespace TorvaRio.DeadlyRage
{
	/// <summary>
	/// Asks the hint panel for a tooltip at a world position. msg is sent as a TriggerEvent when the
	/// hint closes, and a TriggerEvent carrying closeMsg closes it; a duration of zero or less never
	/// closes it by itself.
	/// </summary>
	public struct ShowHindEventData
	{
		public Vector2 position;
		public string text;
		public HintDirection direction;
		public string msg;
		public string closeMsg;
		public float minDuration;
		public float duration;
	}
}
