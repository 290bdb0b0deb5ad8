/*
 * Extension helpers that find the first ItemData of a given ItemType in a list by scanning it in
 * order. Get returns null and IndexOfItem returns -1 when nothing matches.
 */
using System.Collections.Generic;

namespace TorvaRio.DeadlyRage.Items
{
	public static class ItemUtils
	{
		public static ItemData Get(this List<ItemData> list, ItemType itemType)
		{
			int index = IndexOfItem(list, itemType);
			if (index != -1)
			{
				return list[index];
			}
			return null;
		}
		
		public static bool Contains(this List<ItemData> list, ItemType itemType)
		{
			return IndexOfItem(list, itemType) != -1;
		}
		
		public static int IndexOfItem(this List<ItemData> list, ItemType itemType)
		{
			for (int i = 0; i < list.Count; i++)
			{
				if (list[i].Type == itemType)
				{
					return i;
				}
			}
			return -1;
		}
	}
}
