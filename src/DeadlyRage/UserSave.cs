using System;
using TorvaRio.DeadlyRage.Items;

namespace TorvaRio.DeadlyRage
{
    /// <summary>
    /// The whole player progress as one JsonUtility object, stored locally and in the cloud.
    /// Times are DateTime ticks, 0 meaning never; volumes run from 0 to 100; an empty
    /// language keeps the current one.
    /// </summary>
    [Serializable]
    public class UserSave
    {
        public int version;

        public int gold;
        public int skull;
        public int soulStone;
        public int medal;
        public int heart;
        public long heartRecoveryTime;

        public float musicVolume;
        public float soundVolume;
        public bool vibration;
        public string language;

        public int helpProgress;
        public bool acceptPrivacy;
        public long dailyRewardLastTime;
        public string lastSelectPerson;

        public ItemProgressSave[] items;
        public HeroProgressSave[] heroes;
        public LevelProgressSave[] levels;

        public int traderUpgradeLevel;
        public TraderSlotSave[] traderSlots;
        public long traderRefreshTime;
    }
}
