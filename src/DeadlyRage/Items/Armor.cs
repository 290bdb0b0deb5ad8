/*
 * Armor item asset. On attach it raises the wearer's max HP and max armor by a base value plus a
 * step for each upgrade level. GetParams reports the same values for display.
 */
using System;
using System.Collections.Generic;
using TorvaRio.DeadlyRage.Combat;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.Items
{
	[CreateAssetMenu(fileName = "Armor", menuName = "Data/Item/Armor")]
	public class Armor : ItemData
	{
		[FormerlySerializedAs("hp")]
		[SerializeField] private int _hp;
		[FormerlySerializedAs("upgradeHpStep")]
		[SerializeField] private int _upgradeHpStep;
		[FormerlySerializedAs("armor")]
		[SerializeField] private int _armor;
		[FormerlySerializedAs("upgradeArmorStep")]
		[SerializeField] private int _upgradeArmorStep;

		public int ArmorValue => _armor;
		
		public override ItemType Type => ItemType.Armor;
		
		public override void Attach(IPerson target, int upgradeLevel)
		{
			target.ChangeHpMax(GetHp(upgradeLevel), true);
			target.ChangeArmorMax(GetArmor(upgradeLevel), true);
		}

		/// <summary>
		/// Scales linearly: hp 100 with step 20 at level 3 gives 160.
		/// </summary>
		private int GetHp(int upgradeLevel)
		{
			return _hp + _upgradeHpStep * upgradeLevel;
		}

		private int GetArmor(int upgradeLevel)
		{
			return _armor + _upgradeArmorStep * upgradeLevel;
		}

		public override void GetParams(List<StringStringEntry> stringParams, int upgradeLevel)
		{
			stringParams.Clear();
			// Each entry shows the current value followed by the step per level, for example "160
			// (+20)". The list is cleared first, so it holds only these two entries.
			stringParams.Add(new StringStringEntry("hp", $"{GetHp(upgradeLevel).ToString()} (+{_upgradeHpStep})"));
			stringParams.Add(new StringStringEntry("armor", $"{GetArmor(upgradeLevel).ToString()} (+{_upgradeArmorStep})"));
		}
	}
}
