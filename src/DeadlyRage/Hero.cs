using System;
using System.Collections.Generic;
using TorvaRio.DeadlyRage.Items;
using Sirenix.OdinInspector;
using UnityEngine;

namespace TorvaRio.DeadlyRage
{
    /// <summary>
    /// An opened hero and the items it wears, at most one per item type. The worn items are the
    /// owned inventory items themselves, so a potion spent in a fight counts down in the inventory.
    /// </summary>
    [Serializable]
    public class Hero
    {
        [SerializeField, AssetsOnly] private HeroData _heroData;
        [SerializeField] private List<Item> _items = new List<Item>();

        public Hero(HeroData heroData)
        {
            _heroData = heroData;
        }

        public HeroData HeroData => _heroData;
        public List<Item> Items => _items;

        public Item GetItem(ItemType type)
        {
            return _items.Find(item => item.Data.Type == type);
        }

        public bool IsItemUsed(ItemData data)
        {
            return _items.Exists(item => item.Data == data);
        }

        /// <summary>
        /// Puts the item on, taking off the item of the same type.
        /// </summary>
        public void UseItem(Item item)
        {
            _items.Remove(GetItem(item.Data.Type));
            _items.Add(item);
        }

        /// <summary>
        /// Fills skins with the skin of each worn item that has one, keyed by item type.
        /// </summary>
        public void GetHeroSkins(Dictionary<int, string> skins)
        {
            skins.Clear();
            foreach (Item item in _items)
            {
                if (!string.IsNullOrEmpty(item.Data.SkinName))
                {
                    skins[(int)item.Data.Type] = item.Data.SkinName;
                }
            }
        }

        public HeroProgressSave Save()
        {
            var save = new HeroProgressSave
            {
                name = _heroData.name,
                items = new string[_items.Count]
            };
            for (int i = 0; i < _items.Count; i++)
            {
                save.items[i] = _items[i].ItemName;
            }
            return save;
        }

        /// <summary>
        /// Throws when the saved hero is no longer in dataStorage. Worn items come from the owned
        /// inventory through getOwnedItem; names that are not owned any more are skipped.
        /// </summary>
        public static Hero Load(HeroProgressSave save, DataStorage dataStorage, Func<ItemData, Item> getOwnedItem)
        {
            HeroData heroData = Array.Find(dataStorage.Heroes, data => data.name == save.name);
            if (heroData == null) throw new ArgumentException("Not loaded.");

            var hero = new Hero(heroData);
            foreach (string itemName in save.items)
            {
                ItemData itemData = dataStorage.GetItemData(itemName);
                Item item = itemData != null ? getOwnedItem(itemData) : null;
                if (item != null)
                {
                    hero.UseItem(item);
                }
            }
            return hero;
        }
    }
}
