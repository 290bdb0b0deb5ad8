/*
 * Runs the main menu scene: a tutorial behaviour tree, background music and animation, daily
 * rewards, the privacy flag, level rewards with trader bonuses, and the start of combat. OnLoad
 * must run before OnInit, because OnInit writes the saved help progress into the tree variable
 * that OnLoad looks up. FixedProcess ticks the tree and copies that variable back to progress
 * whenever the tree changes it. The tree reads variables through ITreeOwner.GetVariable, which
 * checks this object's storage before the global one.
 */
using System;
using TorvaRio.BehaviourTree;
using TorvaRio.Utilities;
using UnityEngine.Serialization;
using UnityEngine;

namespace TorvaRio.DeadlyRage.Managers
{
    public class MainMenuManager : Manager<IMainMenuManager>, ITreeOwner, IMainMenuManager
    {
        [FormerlySerializedAs("backgroundMusic"), SerializeField]
        private AudioClip _backgroundMusic;

        [FormerlySerializedAs("marketData"), SerializeField]
        private MarketDataStorage _marketData;

        [FormerlySerializedAs("tutorial"), SerializeField]
        private BehaviourTreeData _tutorial;

        private VariablesStorage _localStorage;
        private VariablesStorage _globalStorage;

        BehaviourTreeData ITreeOwner.TreeData => _tutorial;

        UnityEngine.Object ITreeOwner.UnityObject => this;

        public MainMenuInitData InitData => _initData;

        private MainMenuInitData _initData;
        
        private IProgressManager _progress;
        private ILevelManager _levelManager;
        private IMarketManager _marketManager;
        private IGameManager _gameManager;
        private DataStorage _dataStorage;
        private IEventManager _eventManager;
        private IAdsManager _adsManager;
        

        protected override void OnLoad(Context context)
        {
            // Init and FixedUpdate run on the object returned by Copy, not on the serialized
            // asset.
            _tutorial = _tutorial.Copy();
            _localStorage = GetComponent<VariablesStorage>();
            _helpProgressVariable = _localStorage.Get<IntegerVar>("HelpProgress");
        }

        protected override void OnInit(Context context)
        {
            _gameManager = context.Get<IGameManager>();
            _dataStorage = context.Get<DataStorage>();
            _progress = context.Get<IProgressManager>();
            _levelManager = context.Get<ILevelManager>();
            _adsManager = context.Get<IAdsManager>();
            _marketManager = context.Get<IMarketManager>();
            _eventManager = context.Get<IEventManager>();
            _initData = context.Get<MainMenuInitData>();
            _globalStorage = context.GetOrNull<VariablesStorage>();
            
            _eventManager.TriggerEvent(new SetContextSceneName()   {sceneName = "MainMenu"});
            
            _tutorial.Init(this, context);
            // The first transition skips the fade in from black.
            if(_gameManager.TransitionNumber > 1)
                _eventManager.TriggerEvent(new StartFade(){fromBlack = true});
            IAudioManager audioManager = context.Get<IAudioManager>();
            audioManager.PlayBackgroundMusic(_backgroundMusic);
            CutSceneManager cutSceneManager = context.GetOrNull<CutSceneManager>();
            if (cutSceneManager != null)
                cutSceneManager.PlayBackgroundAnimation();
            _helpProgressVariable.Value = _progress.HelpProgress;
        }

        protected override void FixedProcess()
        {
            _tutorial.FixedUpdate();
            // Only the variable side is authoritative here: if progress.HelpProgress is changed
            // elsewhere, it is overwritten by the variable on the next fixed step.
            if (_progress.HelpProgress != _helpProgressVariable.Value)
            {
                _progress.HelpProgress = _helpProgressVariable.Value;
            }
        }

        public bool TryShowDailyReward(out IGameProduct product, out bool allowDoubleReward)
        {
            // Reports whether a rewarded ad is ready so the caller can offer to double the reward.
            allowDoubleReward = _adsManager.IsRewardedAdReady();
            DateTime dateTimeNow = DateTime.Now;
            // The first call only starts the timer, so no reward is given until
            // DailyRewardRecoveryTime seconds have passed, unless that time is 0 or less.
            if (_progress.DailyRewardLastTime == DateTime.MinValue)
                _progress.DailyRewardLastTime = dateTimeNow;
            //Если прошло достаточно времени
            if ((dateTimeNow - _progress.DailyRewardLastTime).TotalSeconds >= _progress.DailyRewardRecoveryTime)
            {
                // With a recovery time of 86400 and a last reward 25 hours ago, 90000 seconds have
                // passed, so a new reward is drawn and the timer restarts from local DateTime.Now.
                _progress.DailyRewardLastTime = dateTimeNow;
                IGameProduct[] dailyRewards = _dataStorage.DailyRewards;
                _dailyReward = dailyRewards[UnityEngine.Random.Range(0, dailyRewards.Length)];
                // The bonus-adjusted product is kept for GetDailyReward and GetDoubleDailyReward.
                _dailyReward = _marketManager.ApplyTraderBonus(_dailyReward);
                product = _dailyReward;
                return true;
            }

            product = null;
            return false;
        }

        public bool IsNeedToShowPrivacyAgreement => !_progress.IsAcceptPrivacy;

        public void AcceptPrivacy()
        {
            _progress.IsAcceptPrivacy = true;
        }

        private IGameProduct _dailyReward;
        private IntegerVar _helpProgressVariable;

        public void GetDailyReward()
        {
            // Does nothing before TryShowDailyReward has picked a reward.
            if (_dailyReward == null) return;
            _marketManager.ApplyProduct(_dailyReward);
        }

        public void GetDoubleDailyReward()
        {
            _adsManager.ShowRewardedAd(GetDailyRewardResult);
        }

        private void GetDailyRewardResult(AdsResult result)
        {
            if (result == AdsResult.Finished)
            {
                // A fully watched ad applies the same reward twice; any other ad result grants
                // nothing.
                GetDailyReward();
                GetDailyReward();
            }
        }

        public LevelReward GetLevelReward(LevelData levelData)
        {
            Level level = _levelManager.GetLevel(levelData);
            LevelReward reward = level.Reward;
            TraderLevelData traderLevelData = _marketData.GetTraderLevelData(_progress.TraderUpgradeLevel);
            // Gold scales by 100 plus the trader percentage: with a modifier of 25, the percent
            // passed is 125. Extra skulls are added only to rewards that already give skulls.
            reward.gold = MathUtils.GetPercentInt(reward.gold, 100f + traderLevelData.modifierGoldRewardPct);
            if (reward.skull != 0) reward.skull += traderLevelData.additionalSkulls;
            return reward;
        }

        public void LoadCombat(LevelData level, HeroData hero)
        {
            _gameManager.LoadLevel(new CombatInitData(level, hero));
        }

        public bool LoadFirstCutScene()
        {
            Level level = _levelManager.GetFirstLevel();
            // Starts combat with the first level's own hero only while that level is not
            // completed; the return value says whether a load was started.
            if (!level.Completed)
            {
                _gameManager.LoadLevel(new CombatInitData(level.Data, level.Data.hero));
                return true;
            }

            return false;
        }

        T ITreeOwner.GetVariable<T>(string name) 
        {
            T value = null;
            // Local storage wins and global storage is the fallback; the result is null when
            // neither has the variable.
            if (_localStorage != null)
            {
                value = _localStorage.Get<T>(name);
                if (value != null) return value;
            }

            if (_globalStorage != null)
            {
                value = _globalStorage.Get<T>(name);
            }
            return value;
        }
    }
}
