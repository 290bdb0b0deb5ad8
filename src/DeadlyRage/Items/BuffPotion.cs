/*
 * Potion that, on use, plays its sound and attaches to the user a Copy of the required main buff
 * and of every buff in the extra list. Each copy uses the potion's buff duration and is tagged
 * with the user as source and the asset name as action.
 */
using System;
using System.Collections.Generic;
using TorvaRio.DeadlyRage.Combat;
using TorvaRio.DeadlyRage.Effects;
using TorvaRio.Utilities;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.Items
{
	[CreateAssetMenu(fileName = "BuffPotion", menuName = "Data/Item/BuffPotion")]
	public class BuffPotion : ItemData
	{
		[FormerlySerializedAs("buff")]
		[SerializeField, Required] private Effect _buff;

		[SerializeField] private List<Effect> _buffs;
		
		[FormerlySerializedAs("buffDuration")]
		[SerializeField] private float _buffDuration;
		[FormerlySerializedAs("useSound")]
		[SerializeField] private AudioClip _useSound;
		
		public override ItemType Type => ItemType.Potion;
		
		public override void Use(IPerson target)
		{
			target.PlayOneShotSound(_useSound);
			ActionInfo actionInfo = new ActionInfo
			{
				sourcePosition = target.Position.x,
				sourceId = target.Id,
				actionName = name,
				groupId = target.GroupId,
			};
			target.AttachEffect(_buff.Copy(_buffDuration), actionInfo);

			// The extra list must be non-null for this loop; if it is empty, only the main buff is
			// attached.
			foreach (Effect buff in _buffs)
			{
								target.AttachEffect(buff.Copy(_buffDuration), actionInfo);

			}
		}
	}
}
