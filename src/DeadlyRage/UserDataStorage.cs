/*
 * Editor-created asset of starting values for a new user: currencies, audio and vibration
 * settings, language, help progress and heroes. It also holds the maximum heart count for
 * recovery, the heart recovery time and the daily reward cooldown.
 */
using System.Collections.Generic;
using UnityEngine;
namespace TorvaRio.DeadlyRage
{
    [CreateAssetMenu(fileName = "UserDataStorage",
        menuName = "Data/UserDataStorage")]
    public class UserDataStorage : ScriptableObject
    {
        public int startGold;
        public int startSkull;
        public int startSoulStone;
        public int startMedal;
        public int startHeart;

        public float startMusicVolume;
        public float startSoundVolume;
        public bool startVibration;

        public string startLanguage;
        public int startHelpProgress;
        public List<Hero> startHeroesProgress;

        public int heartRecoverMax;
        public float heartRecoveryTime;
        public float dailyRewardCoolDown;
    }
}
