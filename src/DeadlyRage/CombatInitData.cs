/*
 * Holds the level and hero chosen for a combat, both set once in the constructor, serialized by
 * Unity and exposed read-only.
 */
using System;
using UnityEngine;

namespace TorvaRio.DeadlyRage {
    [Serializable]
    public class CombatInitData {
        [SerializeField] LevelData level;
        [SerializeField] HeroData hero;
        
        bool loading;

        public CombatInitData(LevelData level, HeroData hero) {
            this.level = level;
            this.hero = hero;
        }

        public LevelData Level => level;
        public HeroData Hero => hero;
    }
}
