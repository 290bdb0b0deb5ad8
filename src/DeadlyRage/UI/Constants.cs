using UnityEngine;

namespace TorvaRio.DeadlyRage
{
	public static class Constants
	{
		/// <summary>
		/// The order of a hero's equipment slots; it holds every ItemType.
		/// </summary>
		public static readonly ItemType[] ItemTypesOrder = { ItemType.Weapon, ItemType.Armor, ItemType.Accessories, ItemType.Potion };

		/// <summary>
		/// Text on light map plates.
		/// </summary>
		public static readonly Color RedTextColor = new Color(0.6f, 0.08f, 0.05f);

		/// <summary>
		/// Text on dark map plates.
		/// </summary>
		public static readonly Color LightTextColor = new Color(0.96f, 0.91f, 0.8f);
	}
}
