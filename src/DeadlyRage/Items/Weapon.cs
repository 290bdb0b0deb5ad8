/*
 * Weapon asset that, on attach, adds base damage plus a step for each upgrade level to the wearer.
 * If the wearer has a PetEffect, the pet gets the same amount. GetParams reports that value with
 * its step; Detach and Process do nothing.
 */
using System;
using System.Collections.Generic;
using TorvaRio.DeadlyRage.Combat;
using TorvaRio.DeadlyRage.Effects;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.Items
{
	[CreateAssetMenu(fileName = "Weapon", menuName = "Data/Item/Weapon")]
	public class Weapon : ItemData
	{
		[FormerlySerializedAs("damage")]
		[SerializeField] private int _damage;
		[FormerlySerializedAs("upgradeDamageStep")]
		[SerializeField] private int _upgradeDamageStep;

		public override ItemType Type => ItemType.Weapon;

		public override void Attach(IPerson target, int upgradeLevel)
		{
			target.ChangeDamage(GetDamage(upgradeLevel));
			// Looked up by PetEffect.PetEffectName. The "as" cast gives null when the effect is
			// missing or of another type, which skips the pet.
			PetEffect petEffect = target.GetEffect(PetEffect.PetEffectName) as PetEffect;
			if (petEffect != null)
			{
				petEffect.ChangeDamage(GetDamage(upgradeLevel));
			}
		}

		private int GetDamage(int upgradeLevel)
		{
			// For example, damage 10 with step 3 at level 2 gives 16.
			return _damage + _upgradeDamageStep * upgradeLevel;
		}

		public override void Detach()
		{
			
		}

		public override void Process(float deltaTime)
		{
		}

		public override void GetParams(List<StringStringEntry> stringParams, int upgradeLevel)
		{
			stringParams.Clear();
			stringParams.Add(new StringStringEntry("dmg", $"{GetDamage(upgradeLevel).ToString()} (+{_upgradeDamageStep})"));
		}
	}
}
