/*
 * Inventory entry that links an ItemData asset to a count and an upgrade level. Attach binds it to
 * a person, applies the skin, calls the data's own Attach with the upgrade level, and attaches
 * Copy(-1) of each of the data's effects. Use then spends one charge on that person, capped by the
 * data's MaxNumber per attach cycle, and _usedNumber tracks this; Detach and Clear reset it. Load
 * and Save convert to and from ItemProgressSave by asset name.
 */
using System;
using System.Collections.Generic;
using TorvaRio.DeadlyRage.Combat;
using TorvaRio.DeadlyRage.Effects;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.Items
{
	[Serializable]
	public class Item
	{
		[FormerlySerializedAs("data")]
		[SerializeField, AssetsOnly] private ItemData _data;
		[FormerlySerializedAs("number")]
		[SerializeField, MinValue(0)] private int _number = 1;
		[FormerlySerializedAs("upgradeLevel")]
		[SerializeField, MinValue(0)] private int _upgradeLevel;

		public int Number => _number;
		public int UpgradeLevel => _upgradeLevel;
		public ItemData Data => _data;
		public string ItemName => _data.name;
		/// <summary>
		/// Charges usable before the next reset. For example, number 5, used 2 and MaxNumber 3 give
		/// min(7, 3) - 2 = 1.
		/// </summary>
		public int CanUseNumber => Mathf.Min(_number + _usedNumber, _data.MaxNumber) - _usedNumber;
		public bool CanUpgrade => _upgradeLevel < _data.MaxUpgradeLevel;

		/// <summary>
		/// Set by Attach. Use acts on this person, so Attach must be called first.
		/// </summary>
		private IPerson _target;
		private int _usedNumber;

		public Item(ItemData data)
		{
			_data = data;
		}

		public void ChangeNumber(int value)
		{
			_number += value;
		}

		public void ChangeUpgradeLevel(int value)
		{
			_upgradeLevel += value;
		}
		
		
		public void GetParams(List<StringStringEntry> stringParams)
		{
			_data.GetParams(stringParams, _upgradeLevel);
		}

		public void Attach(IPerson target)
		{
			_target = target;
			if (!string.IsNullOrEmpty(_data.SkinName))
			{
				target.View.SetMixSkin(_data.SkinName);
			}

			_data.Attach(target, _upgradeLevel);
			ActionInfo actionInfo = new ActionInfo
			{
				sourcePosition = target.Position.x,
				sourceId = target.Id,
				actionName = _data.name,
				groupId = target.GroupId,
			};
			List<Effect> effectsList = _data.Effects;
			for (int i = 0; i < effectsList.Count; i++)
			{
				target.AttachEffect(effectsList[i].Copy(-1), actionInfo);
			}
		}

		public void Detach()
		{
			_usedNumber = 0;
			_data.Detach();
		}

		public void Clear()
		{
			_usedNumber = 0;
		}

		public void Process(float deltaTime)
		{
			_data.Process(deltaTime);
		}

		public void Use()
		{
			// Both the charge cap and the data's own CanUse must allow the use; otherwise nothing
			// changes.
			if (CanUseNumber == 0 || !_data.CanUse(_target)) return;
			_data.Use(_target);
			_number--;
			_usedNumber++;
		}

		public static Item Load(ItemProgressSave save, DataStorage dataStorage)
		{
			ItemData itemData = dataStorage.GetItemData(save.name);
			// An unknown asset name throws rather than returning an item with no data.
			if (itemData == null) throw new ArgumentException("Not loaded.");

			return new Item(itemData)
						{
							_number = save.number, 
							_upgradeLevel = save.upgradeLevel
						};
		}

		public ItemProgressSave Save()
		{
			return new ItemProgressSave
			{
				name = _data.name,
				number = _number, 
				upgradeLevel = _upgradeLevel
			};
		}
	}
}
