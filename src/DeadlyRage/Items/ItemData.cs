/*
 * Base asset for every item kind. It exposes the type, quality, hero, skin, icon, gold cost,
 * charge limit, upgrade cap and effect list as read-only values. It also has virtual hooks that
 * Item calls: Attach with an upgrade level, Detach, Process each frame, CanUse and Use. The hooks
 * do nothing by default and CanUse allows every use, so subclasses override only what they need.
 * As an IMarketProduct it reports a number and discount of zero.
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
	public abstract class ItemData : ScriptableObject, IMarketProduct
	{
		public abstract ItemType Type { get; }
		
		[FormerlySerializedAs("qualityType")]
		[SerializeField] protected ItemQualityType _qualityType;
		
		[FormerlySerializedAs("availableInStore")]
		[SerializeField] protected bool _availableInStore = true;

		[FormerlySerializedAs("hero")]
		[SerializeField] protected HeroData _hero;

		[FormerlySerializedAs("skinName")]
		[SerializeField] protected string _skinName;
		
		[FormerlySerializedAs("icon")]
		[SerializeField] protected Sprite _icon;

		[FormerlySerializedAs("costGold")]
		[SerializeField, MinValue(0)] protected int _costGold;
		[FormerlySerializedAs("hasNumber")]
		[SerializeField] protected bool _hasNumber;
		[FormerlySerializedAs("maxNumber")]
		[SerializeField, ShowIf("_hasNumber", true), MinValue(0)] protected int _maxNumber;
		
		[FormerlySerializedAs("maxUpgradeLevel")]
		[SerializeField, MinValue(0)] protected int _maxUpgradeLevel;
		[FormerlySerializedAs("effects")]
		[SerializeField, InlineEditor(Expanded=true)]
		[AssetsOnly] private List<Effect> _effects;
		
		public ItemQualityType QualityType => _qualityType;
		public HeroData Hero => _hero;
		public Sprite Icon => _icon;
		public string SkinName => _skinName;

		/// <summary>
		/// Lookup keys built from the asset name: an asset named "Axe" gives "Item/Axe/Name" and
		/// "Item/Axe/Description".
		/// </summary>
		public string NameKey => "Item/" + name + "/Name";
		public string DescriptionKey => "Item/" + name + "/Description";
		
		public int CostGold => _costGold;
		public bool HasNumber => _hasNumber;
		public int MaxNumber => _maxNumber;
		
		
		public int MaxUpgradeLevel => _maxUpgradeLevel;
		
		public bool AvailableInStore => _availableInStore;
		public List<Effect> Effects => _effects;
		//IMarketProduct
		int IMarketProduct.Number => 0;
		int IMarketProduct.Discount => 0;
		
		/// <summary>
		/// By default the list is left as it is; Armor and Weapon clear it and fill it.
		/// </summary>
		public virtual void GetParams(List<StringStringEntry> stringParams, int upgradeLevel = 0)
		{
		}
		
		public virtual void Attach(IPerson target, int upgradeLevel)
		{
		}
		
		public virtual void Detach()
		{
		}

		public virtual void Process(float deltaTime)
		{
		}
		
		public virtual bool CanUse(IPerson target)
		{
			return true;
		}
		
		public virtual void Use(IPerson target)
		{
		}
		
	}
}
