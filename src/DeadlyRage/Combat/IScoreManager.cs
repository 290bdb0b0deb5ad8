/*
 * Exposes a fight's results (kills, kill score, damage, hp lost, reborns, combat time, win flag)
 * with hero and level data, plus hooks that adjust rewards and multipliers, record reborns, end
 * the combat and produce or add a LevelReward.
 */
using System;

namespace TorvaRio.DeadlyRage.Combat
{
    public interface IScoreManager
    {
        int AdsReborns { get; }
        TimeSpan CombatTime { get; }
        int Damage { get; }
        HeroData Hero { get; }
        int HpLose { get; }
        int Kills { get; }
        int KillScore { get; }
        LevelData LevelData { get; }
        int Reborns { get; }
        bool Win { get; set; }

        void ChangeAdditionalSkulls(int value);
        void ChangeItemGoldRewardPct(float value);
        void EndCombat();
        LevelReward GetLevelReward();
        void AddReward(LevelReward reward);
        void OnReborn(bool ads);
        void SetLevelScoreMultiplier(float value);
    }
}
