/*
 * Potion that adds a percentage of the user's max fury. CanUse refuses it when fury already equals
 * the max, so Item.Use does not spend a charge on a full bar.
 */
using System;
using TorvaRio.DeadlyRage.Combat;
using TorvaRio.Utilities;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.Items
{
	[CreateAssetMenu(fileName = "FuryPotion", menuName = "Data/Item/FuryPotion")]
	public class FuryPotion : ItemData
	{
		[FormerlySerializedAs("addFuryPct")]
		[SerializeField] private int _addFuryPct;
		[FormerlySerializedAs("useSound")]
		[SerializeField] private AudioClip _useSound;
		
		public override ItemType Type => ItemType.Potion;

		public override bool CanUse(IPerson target)
		{
			return target.Fury != target.FuryMax;
		}

		public override void Use(IPerson target)
		{
			target.PlayOneShotSound(_useSound);
			// The amount comes from FuryMax and _addFuryPct through MathUtils.GetPercentInt.
			target.ChangeFury(MathUtils.GetPercentInt(target.FuryMax, _addFuryPct));
		}
	}
}
