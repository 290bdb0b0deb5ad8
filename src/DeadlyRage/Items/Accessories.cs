/*
 * Accessory item asset whose Attach adds no stats. An accessory therefore acts only through what
 * Item applies from the base data, such as the skin name and the effects list.
 */
using System;
using TorvaRio.DeadlyRage.Combat;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.Items
{
	[CreateAssetMenu(fileName = "Accessories", menuName = "Data/Item/Accessories")]
	public class Accessories : ItemData
	{
		public override ItemType Type => ItemType.Accessories;
		
		public override void Attach(IPerson target, int upgradeLevel)
		{
		}
	}
}
