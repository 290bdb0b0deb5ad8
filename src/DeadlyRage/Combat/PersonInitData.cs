using System.Collections.Generic;
using TorvaRio.DeadlyRage.Items;

namespace TorvaRio.DeadlyRage.Combat
{
    /// <summary>
    /// Spawn parameters that IPerson.Init takes. An empty id makes the spawner generate one, and a
    /// y of -1 puts the person on a random lane.
    /// </summary>
    public class PersonInitData
    {
        public string id;
        public string tag;
        public float x;
        public float y = -1f;
        /// <summary>
        /// 0 is the hero's side.
        /// </summary>
        public int groupId;
        public Direction direction;
        /// <summary>
        /// Plays the spawn effect.
        /// </summary>
        public bool isSpawn;
        /// <summary>
        /// Replaces PersonData.damage when not 0, e.g. for a summon that takes its caster's damage.
        /// </summary>
        public float damage;
        public float damageMultiplier = 1f;
        public List<Item> items;
        /// <summary>
        /// Set by the combat manager for every side but the hero's.
        /// </summary>
        public float combatDamageMultiplier = 1f;
        public float combatHpMultiplier = 1f;
        public float combatArmorMultiplier = 1f;

        public PersonInitData(string id)
        {
            this.id = id;
        }
    }
}
