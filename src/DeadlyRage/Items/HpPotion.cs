/*
 * Potion that heals a fixed amount. CanUse refuses it when HP already equals the max, so Item.Use
 * does not spend a charge.
 */
using System;
using TorvaRio.DeadlyRage.Combat;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.Items
{
	[CreateAssetMenu(fileName = "HpPotion", menuName = "Data/Item/HpPotion")]
	public class HpPotion : ItemData
	{
		[FormerlySerializedAs("heal")]
		[SerializeField] private int _heal;
		[FormerlySerializedAs("useSound")]
		[SerializeField] private AudioClip _useSound;
		
		public override ItemType Type => ItemType.Potion;
		
		public override bool CanUse(IPerson target)
		{
			return target.Hp != target.HpMax;
		}
		
		public override void Use(IPerson target)
		{
			target.PlayOneShotSound(_useSound);
			// The heal is tagged with the user as source, the asset name as action, and
			// healAnimation set.
			ActionInfo actionInfo = new ActionInfo
			{
				sourcePosition = target.Position.x,
				sourceId = target.Id,
				actionName = name,
				groupId = target.GroupId,
				healAnimation = true
			};
			target.ApplyHeal(_heal, actionInfo);
		}
	}
}
