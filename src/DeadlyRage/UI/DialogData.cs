using UnityEngine;

namespace TorvaRio.DeadlyRage.Combat
{
	/// <summary>
	/// One line of a cut-scene dialogue: the term, how long it stays, the portrait and its side.
	/// </summary>
	public struct DialogData
	{
		public string msg;
		public float time;
		public bool right;
		public Sprite icon;
		public string skipMsg;
	}
}
