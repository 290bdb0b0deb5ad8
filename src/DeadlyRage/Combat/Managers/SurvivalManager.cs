/*
 * Runs the wave sequence of Survival levels and does nothing on other level types. The current
 * wave number is published as the behaviour-tree variable WaveNumber, and each loaded wave sets
 * enemy damage and HP multipliers, the score multiplier and dialog keys. On every NextWaveEvent
 * the finished wave's reward goes to the score manager before the next wave is loaded. The fight
 * counts as won once the wave number passes the level's winWave.
 */
using UnityEngine;

using TorvaRio.BehaviourTree;

namespace TorvaRio.DeadlyRage.Combat.Managers
{
    public class SurvivalManager : Manager<ISurvivalManager>, ISurvivalManager
    {
        #region Fields
        private IEventManager _eventManager;
        private ICombatManager _combatManager;
        private IScoreManager _scoreManager;
        private IntegerVar _waveVariable;
        private VariablesStorage _variablesStorage;

        /// <summary>
        /// One-based wave number; wave n reads waveData[n - 1].
        /// </summary>
        [Sirenix.OdinInspector.MinValue( 1 )]
        [UnityEngine.Serialization.FormerlySerializedAs( "wave" )]
        [SerializeField]
        private int _wave = 1;
        [UnityEngine.Serialization.FormerlySerializedAs( "allowedRebornCount" )]
        [SerializeField]
        private int _allowedRebornCount = 1;

        private LevelData _level;
        #endregion

        #region Properties
        private string WaveString => _wave.ToString();
        public int Wave => _wave;
        #endregion

        #region UnityMethods
        #endregion

        #region Methods
        protected override void OnInit( Context context )
        {
            _level = context.Get<CombatInitData>().Level;

            // On other level types nothing else is set up and no NextWaveEvent listener is added.
            if ( _level.type != LevelType.Survival )
            {
                return;
            }

            _eventManager = context.Get<IEventManager>();
            _combatManager = context.Get<ICombatManager>();
            _scoreManager = context.Get<IScoreManager>();
            _variablesStorage = context.Get<VariablesStorage>();

            _eventManager.AddListener<NextWaveEvent>( NextWave, true );

            // Registered under WaveNumber so behaviour trees can read the wave; NextWave keeps its
            // value current.
            _waveVariable = GenericVar<int, IntegerVar>.CreateVariable( "WaveNumber", _wave );
            _variablesStorage.Add<IntegerVar>( _waveVariable );

            // The starting wave is applied right away, before the reborn limit is passed to the
            // combat manager.
            LoadWaveData();

            _combatManager.SetAllowedRebornCount( _allowedRebornCount );
        }

        private void LoadWaveData()
        {
            // Example: with winWave 5, moving to wave 6 sets Win; once set, it stays true.
            if ( !_scoreManager.Win && _wave > _level.winWave )
            {
                _scoreManager.Win = true;
            }

            // Past the last entry nothing is applied, so the last wave's multipliers stay in
            // force.
            if ( _wave > _level.waveData.Length )
            {
                return;
            }

            var waveData = _level.waveData[ _wave - 1 ];

            _combatManager.SetEnemyDamageMultiplier( waveData.enemyDamageMultiplier );
            _combatManager.SetEnemyHpMultiplier( waveData.enemyHpMultiplier );
            _scoreManager.SetLevelScoreMultiplier( waveData.goldMultiplier );

            // Dialog texts can use these keys; values are the ToString forms of the wave number
            // and multipliers.
            _eventManager.TriggerEvent<SetDialogKeyEventData>( new SetDialogKeyEventData
            {
                key = "wave",
                value = WaveString
            } );

            _eventManager.TriggerEvent<SetDialogKeyEventData>( new SetDialogKeyEventData
            {
                key = "waveEnemyDamageMult",
                value = waveData.enemyDamageMultiplier.ToString()
            } );

            _eventManager.TriggerEvent<SetDialogKeyEventData>( new SetDialogKeyEventData
            {
                key = "waveEnemyHpMult",
                value = waveData.enemyHpMultiplier.ToString()
            } );

            _eventManager.TriggerEvent<SetDialogKeyEventData>( new SetDialogKeyEventData
            {
                key = "waveGoldMult",
                value = waveData.goldMultiplier.ToString()
            } );
        }

        private void NextWave( NextWaveEvent data )
        {
            // Once the wave number is past the last entry, more events change nothing, so the
            // number stops at waveData.Length + 1.
            if ( _wave > _level.waveData.Length )
            {
                return;
            }

            // The reward of the finished wave is added before the number goes up.
            _scoreManager.AddReward( _level.waveData[ _wave - 1 ].reward );

            _wave++;
            _waveVariable.Value = _wave;

            LoadWaveData();
        }
        #endregion
    }
}
