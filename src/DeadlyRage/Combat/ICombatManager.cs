using System;

namespace TorvaRio.DeadlyRage.Combat
{
    /// <summary>
    /// The fight's state machine: spawns and removes persons, keeps combat time, and ends the fight
    /// with a win, a loss or a revival offer.
    /// </summary>
    public interface ICombatManager
    {
        event Action<string> OnPlayerChange;
        event Action OnStartReborn;
        event Action OnEndReborn;

        CombatState State { get; }
        CombatInitData InitData { get; }
        CombatCamera CombatCamera { get; }
        float CombatTime { get; }
        bool PauseReborn { set; }
        float WaitRebornTimePct { get; }
        /// <summary>
        /// The combat deltas are zero outside Run.
        /// </summary>
        float DeltaTime { get; }
        float FixedDeltaTime { get; }
        float TimeScale { get; }
        IPerson Player { set; }
        string PlayerName { get; }
        bool CanReborn { get; }
        bool CanAdsReborn { get; }
        Context Context { get; }
        bool CanRestart { get; }

        IPerson Spawn(PersonData personData, PersonInitData initData);
        void RemovePerson(IPerson person);
        void Restart();
        void Lose();
        void Win();
        void RebornPlayer();
        void AdsRebornPlayer();
        void EndRebornPlayer();
        void Pause(bool pause);
        void BackMenu();
        void SetTimeScale(float timeScale);
        void SetEnemyDamageMultiplier(float value);
        void SetEnemyHpMultiplier(float value);
        void SetAllowedRebornCount(int value);
    }
}
