/*
 * Serializable save record for one item: asset name, count and upgrade level. Item.Save writes it
 * and Item.Load reads it.
 */
using System;

namespace TorvaRio.DeadlyRage.Items
{
	[Serializable]
	public class ItemProgressSave
	{
		public string name;
		public int number;
		public int upgradeLevel;
	}
}
