/*
 * Pairs a language id with a name; Serializable lets Unity store it.
 */
using UnityEngine;
using System;

namespace TorvaRio.DeadlyRage.Managers
{
	[Serializable]
	public struct LanguageData
	{
		public string id;
		public string name;
	}
}
