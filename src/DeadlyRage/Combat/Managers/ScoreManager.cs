/*
 * Collects fight statistics from hit and death events and turns them into the level reward when
 * the fight ends. OnInit reads the trader level to set the base gold percentage and bonus skulls,
 * and on Survival levels publishes a kill-score counter that Process refreshes. Other managers
 * change the reward along the way through AddReward, SetLevelScoreMultiplier,
 * ChangeItemGoldRewardPct and ChangeAdditionalSkulls. EndCombat must run before GetLevelReward,
 * because it sets the final gold and skulls.
 */
using System;

using UnityEngine;

using MathUtils = TorvaRio.Utilities.MathUtils;
using IntWrapper = TorvaRio.Utilities.IntWrapper;

namespace TorvaRio.DeadlyRage.Combat.Managers
{
    public class ScoreManager : Manager<IScoreManager>, IScoreManager
    {
        #region Fields
        [UnityEngine.Serialization.FormerlySerializedAs( "marketData" )]
        [SerializeField]
        private MarketDataStorage _marketData;
        /// <summary>
        /// Running totals fed by the event handlers below; ShowInInspector makes them visible while
        /// the game runs.
        /// </summary>
        [Sirenix.OdinInspector.ShowInInspector]
        private int _hpLose;
        [Sirenix.OdinInspector.ShowInInspector]
        private int _damage;
        [Sirenix.OdinInspector.ShowInInspector]
        private int _kills;
        /// <summary>
        /// Kept as a float so fractional multipliers add up; KillScore floors it only when it is
        /// read.
        /// </summary>
        [Sirenix.OdinInspector.ShowInInspector]
        private float _killScore;
        [Sirenix.OdinInspector.ShowInInspector]
        private float _traderGoldRewardPct;
        [Sirenix.OdinInspector.ShowInInspector]
        private float _itemGoldRewardPct;
        [Sirenix.OdinInspector.ShowInInspector]
        private int _additionalSkulls;
        /// <summary>
        /// Applied to each kill as it happens; SurvivalManager sets it per wave from the wave's
        /// gold multiplier.
        /// </summary>
        [Sirenix.OdinInspector.ShowInInspector]
        private float _levelScoreMultiplier = 1f;
        [Sirenix.OdinInspector.ShowInInspector]
        private int _reborns;
        [Sirenix.OdinInspector.ShowInInspector]
        private int _adsReborns;

        private CombatInitData _initData;

        private bool _win = false;

        private ICombatManager _combatManager;
        private IProgressManager _progress;
        private IEventManager _eventManager;
        private ILeaderboardManager _leaderboardManager;

        private LevelReward _levelReward;

        /// <summary>
        /// Created only on Survival levels; null elsewhere, which makes Process do nothing.
        /// </summary>
        private IntWrapper _killScoreWrapper;
        #endregion

        #region Properties
        public LevelData LevelData => _initData.Level;

        public HeroData Hero => _initData.Hero;

        /// <summary>
        /// Fractional seconds of CombatTime are cut off by the int cast.
        /// </summary>
        public TimeSpan CombatTime => new TimeSpan( 0, 0, ( int )_combatManager.CombatTime );

        public bool Win
        {
            get
            {
                return _win;
            }
            set
            {
                _win = value;
            }
        }

        public int HpLose => _hpLose;
        public int Damage => _damage;
        public int Kills => _kills;
        public int KillScore => Mathf.FloorToInt( _killScore );
        public int Reborns => _reborns;
        public int AdsReborns => _adsReborns;
        #endregion

        #region UnityMethods
        #endregion

        #region Methods
        protected override void OnInit( Context context )
        {
            _progress = context.Get<IProgressManager>();
            _combatManager = context.Get<ICombatManager>();
            _eventManager = context.Get<IEventManager>();
            _initData = context.Get<CombatInitData>();
            _leaderboardManager = context.Get<ILeaderboardManager>();

            TraderLevelData traderLevelData = _marketData.GetTraderLevelData( _progress.TraderUpgradeLevel );
            // Gold percentage starts at 100 plus the trader bonus; a modifier of 20 gives 120, and
            // ChangeItemGoldRewardPct adds to a separate part.
            _traderGoldRewardPct = 100 + traderLevelData.modifierGoldRewardPct;
            _additionalSkulls += traderLevelData.additionalSkulls;

            _eventManager.AddListener<PersonHitEventData>( OnPersonHit, true );
            _eventManager.AddListener<PersonDeadEventData>( OnPersonDead, true );

            if ( _initData.Level.type == LevelType.Survival )
            {
                // The wrapper is given to the counter with id 1 by reference, so Process updates
                // the value the counter shows.
                _killScoreWrapper = new IntWrapper( KillScore );
                _eventManager.TriggerEvent<ShowCounterEventData>( new ShowCounterEventData { id = 1, value = _killScoreWrapper } );
            }
        }

        protected override void Process()
        {
            if ( _killScoreWrapper != null )
            {
                _killScoreWrapper.Value = KillScore;
            }
        }

        public void OnReborn( bool ads )
        {
            _reborns++;

            if ( ads )
            {
                _adsReborns++;
            }
        }

        /// <summary>
        /// Order matters: the level reward is taken on a win, Survival kill score is added, then
        /// the gold is scaled by the combined percentage, and skull bonuses are added last.
        /// </summary>
        public void EndCombat()
        {
            Level level = _progress.GetLevelOrNull( LevelData );

            if ( _win )
            {
                // On a win the level's reward replaces whatever _levelReward held before.
                _levelReward = level.Reward;
            }

            if ( _initData.Level.type == LevelType.Survival )
            {
                // On Survival levels kill score becomes gold whether or not the fight was won, and
                // it is added before the percentage scaling.
                _levelReward.gold += KillScore;

                if ( _leaderboardManager.IsCanUseLeaderboard() )
                {
                    _leaderboardManager.SendScoreToLeaderboard( _initData.Level.leaderboardId, KillScore );
                }
            }

            _levelReward.gold = MathUtils.GetPercentInt( _levelReward.gold, _traderGoldRewardPct + _itemGoldRewardPct );

            // Bonus skulls are added only when the reward already has skulls.
            if ( _levelReward.skull != 0 )
            {
                _levelReward.skull += _additionalSkulls;
            }
        }

        public LevelReward GetLevelReward()
        {
            return _levelReward;
        }

        /// <summary>
        /// Adds each currency of the given reward; SurvivalManager calls this with each completed
        /// wave's reward.
        /// </summary>
        public void AddReward( LevelReward reward )
        {
            _levelReward.gold += reward.gold;
            _levelReward.skull += reward.skull;
            _levelReward.soulStone += reward.soulStone;
            _levelReward.medal += reward.medal;
        }

        private void OnPersonHit( PersonHitEventData eventData )
        {
            // Damage to the player counts as HP lost; damage to persons in group 0 other than the
            // player is not counted.
            if ( eventData.personId == _combatManager.PlayerName )
            {
                _hpLose += eventData.damage;
            }
            else if ( eventData.personGroupId != 0 )
            {
                _damage += eventData.damage;
            }
        }

        private void OnPersonDead( PersonDeadEventData eventData )
        {
            if ( eventData.personGroupId != 0 )
            {
                // Example: a kill worth 10 with a multiplier of 1.5 adds 15, and two such kills
                // read as KillScore 30.
                _killScore += eventData.killScore * _levelScoreMultiplier;
                _kills++;
            }
        }

        public void ChangeItemGoldRewardPct( float value )
        {
            _itemGoldRewardPct += value;
        }

        public void SetLevelScoreMultiplier( float value )
        {
            _levelScoreMultiplier = value;
        }

        public void ChangeAdditionalSkulls( int value )
        {
            _additionalSkulls += value;
        }
        #endregion
    }
}
