/*
 * Runs one combat session as a small state machine held in _state (None, Run, Pause, WaitReborn,
 * End, Start) that gates time, spawning, rebirth and the end of a level. OnLoad registers the
 * scene object types and event listeners, and OnInit gathers the managers it needs and applies
 * trader difficulty modifiers. The first Process tick then spawns the player and switches to Run.
 * When the player dies with a rebirth allowed, coroutines run a delay and then a countdown, which
 * ends in a paid, ad-based or forced outcome. Win, Lose and BackMenu move to End once and write
 * rewards or penalties into the progress, level and market managers.
 */
using TorvaRio.DeadlyRage.UI;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.Combat.Managers
{
    public class CombatManager : Manager<ICombatManager>, ICombatManager
    {
        [SerializeField]
        [FormerlySerializedAs("timeScale")]
        private float _timeScale = 1f;

        [SerializeField]
        [FormerlySerializedAs("waitRebornTimeMax")]
        private float _waitRebornTimeMax = 5f;

        [SerializeField]
        [FormerlySerializedAs("allowedRebornCount")]
        private float _allowedRebornCount = -1;

        [SerializeField]
        [FormerlySerializedAs("winSound")]
        private AudioClip _winSound;

        [SerializeField]
        [FormerlySerializedAs("loseSound")]
        private AudioClip _loseSound;

        [SerializeField]
        [FormerlySerializedAs("cantCastSound")]
        private AudioClip _cantCastSound;

        [SerializeField]
        [FormerlySerializedAs("state")]
        private CombatState _state;

        [SerializeField]
        [FormerlySerializedAs("marketData")]
        private MarketDataStorage _marketData;

        public event Action<string> OnPlayerChange;
        public event Action OnStartReborn;
        public event Action OnEndReborn;

        private DataStorage _dataStorage;
        private ITargetsManager _targetsManager;
        private IScoreManager _scoreManager;
        private IGameManager _gameManager;
        private ILevelManager _levelManager;
        private IProgressManager _progress;
        private IMarketManager _marketManager;
        private IEventManager _eventManager;
        private IAudioManager _audioManager;
        private IAdsManager _adsManager;
        private ObjectPool _objectPool;
        private CombatCamera _combatCamera;
        private IPerson _player;
        private CombatInitData _initData;
        private float _combatTime;
        private bool _pauseReborn;
        private float _waitRebornTime;
        private int _nextPersonId;
        private ObservedList<IPerson> _persons;
        /// <summary>
        /// Percentages start at 100 and OnInit adds the trader modifiers to them. The multipliers
        /// are set from outside through SetEnemy*Multiplier, and both are combined in Spawn.
        /// </summary>
        private float _enemyHpPct = 100;
        private float _enemyHpMultiplier = 1;
        private float _enemyDamagePct = 100;
        private float _enemyDamageMultiplier = 1;

        public CombatState State => _state;
        public CombatInitData InitData => _initData;
        public CombatCamera CombatCamera => _combatCamera;
        public float CombatTime => _combatTime;
        public bool PauseReborn
        {
            // Setting true also resets the countdown to zero, so after an ad the player gets the
            // full reborn window again.
            set
            {
                _pauseReborn = value;
                if (_pauseReborn) _waitRebornTime = 0;
            }
        }
        public float WaitRebornTime => _waitRebornTime;
        /// <summary>
        /// Goes from 1 down to 0 as the countdown runs, e.g. max 5 and 2 seconds waited gives 1 -
        /// 2/5 = 0.6.
        /// </summary>
        public float WaitRebornTimePct => 1f - _waitRebornTime / _waitRebornTimeMax;
        public float DeltaTime => Time.deltaTime * TimeScale;
        public float FixedDeltaTime => Time.fixedDeltaTime * TimeScale;
        /// <summary>
        /// Is zero in every state except Run, so DeltaTime and FixedDeltaTime freeze movement, AI
        /// and coroutine timers while paused, waiting for reborn, ended or not yet started.
        /// </summary>
        public float TimeScale => _state == CombatState.Run ? _timeScale : 0f;
        public IPerson Player
        {
            // Whichever person is the player has its AI switched off, and the person it replaces
            // gets its AI back. Assigning the same person again does nothing and fires no event.
            set
            {
                if (_player == value) return;
                var oldPlayer = _player;
                _player = value;
                if (_player != null) _player.AI.Active = false;
                if (oldPlayer != null) oldPlayer.AI.Active = true;
                OnPlayerChange?.Invoke(PlayerName);
            }
        }
        public string PlayerName => _player != null ? _player.Id : string.Empty;
        public bool CanReborn => _progress.SoulStone >= _dataStorage.RebornCost;
        /// <summary>
        /// Allows only one ad rebirth per combat, and only when a rewarded ad is loaded.
        /// </summary>
        public bool CanAdsReborn => _scoreManager.AdsReborns < 1 && _adsManager.IsRewardedAdReady();
        public Context Context => TorvaRio.Context.Instance;
        /// <summary>
        /// Compares against the level's heart cost, which is the same amount OnInit reserves in
        /// HeartInGame.
        /// </summary>
        public bool CanRestart => _progress.Heart >= _initData.Level.levelCost;

        protected override void OnLoad(Context context)
        {
            _dataStorage = context.Get<DataStorage>();
            _gameManager = context.Get<IGameManager>();
            _progress = context.Get<IProgressManager>();
            _marketManager = context.Get<IMarketManager>();
            _levelManager = context.Get<ILevelManager>();
            _adsManager = context.Get<IAdsManager>();
            _eventManager = context.Get<IEventManager>();
            // Rebirth offers, failed casts and deaths are routed to this manager through the event
            // bus rather than direct calls from persons.
            _eventManager.AddListener<PersonCanRebornDead>(PlayCanRebornDead, true);
            _eventManager.AddListener<CantCastSkill>(PlayCantCastSound, true);
            _eventManager.AddListener<PersonDeadEventData>(PlayerDead, true);

            // The returned list is observed, so OnAddPerson runs for each person registered later.
            _persons = context.RegisterGameObjectType<IPerson>();
            _persons.OnAdd += OnAddPerson;
            context.RegisterGameObjectType<Point>();
            context.RegisterGameObjectType<Block>();
            context.RegisterGameObjectType<CameraBorder>();
            context.RegisterGameObjectType<AnimationDecoration>();

            // The targets manager is created and published here in OnLoad, but it is only
            // initialised in OnInit, where SpawnPlayer can then query it.
            _targetsManager = new TargetsManager();
            context.Add(_targetsManager);
        }

        protected override void OnInit(Context context)
        {
            _objectPool = context.Get<ObjectPool>();
            _combatCamera = context.Get<CombatCamera>();
            _scoreManager = context.Get<IScoreManager>();
            _initData = context.Get<CombatInitData>();
            _audioManager = context.Get<IAudioManager>();
            _eventManager.TriggerEvent(new SetContextSceneName() { sceneName = _initData.Level.logicScene });
            _targetsManager.Init(context);
            // Reserves the level's heart cost up front; ApplyLoseImpact later subtracts this
            // amount from Heart and zeroes it.
            _progress.HeartInGame = _initData.Level.levelCost;

            // If the scene has a tagged music source, its clip becomes the background track;
            // otherwise null is passed in.
            var backgroundMusicObject = GameObject.FindGameObjectWithTag("BackgroundMusic");
            if (backgroundMusicObject != null)
            {
                var backgroundMusic = backgroundMusicObject.GetComponent<AudioSource>().clip;
                _audioManager.PlayBackgroundMusic(backgroundMusic);
            }
            else
            {
                _audioManager.PlayBackgroundMusic(null);
            }

            TraderLevelData traderLevelData = _marketData.GetTraderLevelData(_progress.TraderUpgradeLevel);
            // Trader modifiers are additive percentages, e.g. a modifier of 20 turns 100 into 120,
            // which later means enemies deal 1.2 times the base damage.
            _enemyDamagePct += traderLevelData.modifierEnemyDamagePct;
            _enemyHpPct += traderLevelData.modifierEnemyHpPct;
        }

        private void OnAddPerson(IPerson person)
        {
        }

        protected override void Process()
        {
            // On the very first tick the state is None, so TimeScale is 0 and nothing is added
            // yet.
            _combatTime += DeltaTime;
            if (_state == CombatState.None)
            {
                // Spawning happens on the first tick rather than in OnInit, after all managers
                // have finished initialising.
                SpawnPlayer();
                _state = CombatState.Run;
                _eventManager.TriggerEvent(new StartFade { fromBlack = true });
            }
        }

        protected override void OnUnload(Context context)
        {
            context.UnregisterGameObjectType<IPerson>();
            context.UnregisterGameObjectType<Point>();
            context.UnregisterGameObjectType<Block>();
            context.UnregisterGameObjectType<CameraBorder>();
            context.UnregisterGameObjectType<AnimationDecoration>();
            context.Remove<ITargetsManager>(_targetsManager);
        }

        /// <summary>
        /// Builds a person from its pooled prefab and fills in any initData fields the caller left
        /// unset before Init. Group 0 is the hero group used in SpawnPlayer, and any other group
        /// counts as enemy and gets scaled.
        /// </summary>
        public IPerson Spawn(PersonData personData, PersonInitData initData)
        {
            if (personData == null)
                throw new ArgumentException("PersonData is null.");

            var person = _objectPool.Spawn(personData.prefab).GetComponent<IPerson>();
            if (initData.groupId != 0)
            {
                // Example: damage percentage 120 and multiplier 1.5 give 1.2 * 1.5 = 1.8. Armor is
                // scaled by the HP factor.
                initData.combatDamageMultiplier = _enemyDamagePct / 100f * _enemyDamageMultiplier;
                initData.combatHpMultiplier = _enemyHpPct / 100f * _enemyHpMultiplier;
                initData.combatArmorMultiplier = _enemyHpPct / 100f * _enemyHpMultiplier;
            }
            // -1 is read as "no height given" and is replaced by a random value between about
            // 1.0005 and 1.5.
            if (initData.y == -1) initData.y = GetSpawnRandomY();
            if (initData.id == string.Empty)
                initData.id = personData.name + (_nextPersonId += 1);
            person.Init(initData);
            return person;
        }

        /// <summary>
        /// Removes a person before or after death. A live person is forced to die first with
        /// rebirth disabled, so no reborn flow starts. It is then taken out of the person,
        /// interpolation and AI registries and returned to the pool.
        /// </summary>
        public void RemovePerson(IPerson person)
        {
            if (person == null)
                throw new ArgumentException("Person is null.");

            if (person.State == PersonState.NotInit)
                throw new ArgumentException("Can't kill and remove. Person state is NotInit.");

            if (person.State != PersonState.Dead)
            {
                person.CanReborn = false;
                person.Suicide();
            }
            person.Clear();
            Context.Instance.RemoveGameObject<IPerson>(person);
            Context.Instance.RemoveGameObject<ICanInterpolte>(person as ICanInterpolte);
            Context.Instance.RemoveGameObject<PersonAI>(person.AI);

            _objectPool.Recycle(person.GameObject);
        }

        public void Restart()
        {
            // The reload is requested before the state changes to Start, which is not None, so
            // Process will not spawn a player into the old scene.
            _gameManager.LoadLevel(_initData);
            _state = CombatState.Start;
        }

        [ContextMenu("Lose")]
        public void Lose()
        {
            // The End guard makes Lose, Win and BackMenu apply their impact at most once per
            // combat.
            if (_state == CombatState.End) return;
            _state = CombatState.End;
            ApplyLoseImpact();
            _audioManager.PlaySound(_loseSound);
            _eventManager.TriggerEvent(new CombatEnd { win = false });
        }

        private void ApplyLoseImpact()
        {
            // Survival levels have no failure: losing pays out rewards and completes the level
            // just like a win.
            if (_initData.Level.type == LevelType.Survival)
            {
                ApplyWinImpact();
            }
            else
            {
                _scoreManager.EndCombat();
                // Hearts are only deducted when the player has enough and the first level is
                // already done. Example: Heart 5 and HeartInGame 2 leave 3. The reservation is
                // cleared in every case.
                if (_progress.Heart >= _progress.HeartInGame && _levelManager.IsFirstLevelComplete())
                {
                    _progress.Heart -= _progress.HeartInGame;
                }
                _progress.HeartInGame = 0;
                _levelManager.FailLevel(_initData.Level);
                _marketManager.UpdateAvailableItem();
            }
        }

        [ContextMenu("Win")]
        public void Win()
        {
            if (_state == CombatState.End) return;
            _state = CombatState.End;
            // Set before ApplyWinImpact and later read by BackMenu to decide whether to play the
            // level's end cutscene.
            _scoreManager.Win = true;
            ApplyWinImpact();
            _audioManager.PlaySound(_winSound);
            _eventManager.TriggerEvent(new CombatEnd { win = true });
            _eventManager.TriggerEvent(new LevelComplete { levelName = _initData.Level.name });
        }

        private void ApplyWinImpact()
        {
            _scoreManager.EndCombat();
            LevelData levelData = _initData.Level;
            LevelReward reward = _scoreManager.GetLevelReward();

            _progress.Gold += reward.gold;
            _progress.Skull += reward.skull;
            _progress.SoulStone += reward.soulStone;
            _progress.Medal += reward.medal;

            // Heroes are only unlocked when the player has no progress entry for them, so reward
            // heroes that are already owned are skipped.
            foreach (var hero in levelData.rewardHeroes)
            {
                if (_progress.GetHeroProgress(hero) == null)
                    _marketManager.OpenHero(hero);
            }

            _levelManager.CompleteLevel(_initData.Level);
            _marketManager.UpdateAvailableItem();
        }

        private void PlayCantCastSound(CantCastSkill data)
        {
            _audioManager.PlaySound(_cantCastSound);
        }

        private void PlayCanRebornDead(PersonCanRebornDead data)
        {
            // Only the current player gets a rebirth offer. Once the allowance is used up, the
            // player is killed after the same delay instead.
            if (data.personId == PlayerName)
            {
                if (_allowedRebornCount == -1 || _scoreManager.Reborns < _allowedRebornCount)
                {
                    StartCoroutine(ShowRebornPanel());
                }
                else
                {
                    StartCoroutine(KillPlayer());
                }
            }
        }

        /// <summary>
        /// First waits 1.6 seconds of scaled combat time. Pausing stops this clock, and leaving Run
        /// or Pause cancels the whole offer. It then enters WaitReborn and counts down to
        /// _waitRebornTimeMax. If it reaches the maximum it ends the rebirth, and if the state
        /// changes, which is what a paid or ad rebirth does, it stops quietly.
        /// </summary>
        private IEnumerator ShowRebornPanel()
        {
            float waitTime = 0f;
            while (waitTime < 1.6f)
            {
                if (_state == CombatState.Run || _state == CombatState.Pause)
                {
                    waitTime += DeltaTime;
                    yield return null;
                }
                else
                {
                    yield break;
                }
            }

            OnStartReborn?.Invoke();

            _state = CombatState.WaitReborn;
            _waitRebornTime = 0f;

            while (_waitRebornTime < _waitRebornTimeMax)
            {
                if (!_pauseReborn)
                    _waitRebornTime = Mathf.Min(_waitRebornTime + Time.deltaTime, _waitRebornTimeMax);
                if (_state == CombatState.WaitReborn)
                {
                    yield return null;
                }
                else
                {
                    yield break;
                }
            }

            EndRebornPlayer();
        }

        /// <summary>
        /// Uses the same 1.6-second scaled delay as ShowRebornPanel. It then broadcasts a rebirth
        /// event with kill set, which finishes the player off.
        /// </summary>
        private IEnumerator KillPlayer()
        {
            float waitTime = 0f;
            while (waitTime < 1.6f)
            {
                if (_state == CombatState.Run || _state == CombatState.Pause)
                {
                    waitTime += DeltaTime;
                    yield return null;
                }
                else
                {
                    yield break;
                }
            }
            _eventManager.TriggerEvent(new PersonRebornEventData { personId = PlayerName, kill = true });
        }

        public void RebornPlayer()
        {
            // Ignored unless the countdown is active. The soul stone cost is taken here without
            // checking CanReborn.
            if (_state != CombatState.WaitReborn) return;
            _progress.SoulStone -= _dataStorage.RebornCost;
            _scoreManager.OnReborn(false);
            DoRebornPlayer();
        }

        public void AdsRebornPlayer()
        {
            if (_state != CombatState.WaitReborn) return;
            // Freezes and resets the countdown while the ad plays, so the window cannot expire in
            // the middle of the ad.
            PauseReborn = true;
            _adsManager.ShowRewardedAd(GetReward);
        }

        private void GetReward(AdsResult result)
        {
            // Only a fully watched ad revives. In any other case the countdown resumes from zero.
            if (result == AdsResult.Finished)
            {
                _scoreManager.OnReborn(true);
                DoRebornPlayer();
            }
            PauseReborn = false;
        }

        /// <summary>
        /// Returning to Run makes ShowRebornPanel's loop see a state other than WaitReborn and exit
        /// without calling EndRebornPlayer.
        /// </summary>
        private void DoRebornPlayer()
        {
            _state = CombatState.Run;
            _eventManager.TriggerEvent(new PersonRebornEventData { personId = PlayerName });
            _eventManager.TriggerEvent(new TriggerEvent { msg = "#PlayerReborn" });
            OnEndReborn?.Invoke();
        }

        public void EndRebornPlayer()
        {
            // Is reached both from the expired countdown and from outside callers, and the guard
            // keeps it to one call per WaitReborn phase.
            if (_state != CombatState.WaitReborn) return;
            _state = CombatState.Run;
            OnEndReborn?.Invoke();
            _eventManager.TriggerEvent(new PersonRebornEventData { personId = PlayerName, kill = true });
        }

        private void PlayerDead(PersonDeadEventData data)
        {
            if (data.personId == PlayerName)
            {
                // Goes through the setter, which switches the dead person's AI back on and reports
                // an empty player name.
                Player = null;
            }
        }

        public void Pause(bool pause)
        {
            if (pause)
            {
                // Each direction only moves between Run and Pause, so pausing during WaitReborn or
                // End is ignored.
                if (_state != CombatState.Run) return;
                _state = CombatState.Pause;
            }
            else
            {
                if (_state != CombatState.Pause) return;
                _state = CombatState.Run;
            }
        }

        public void BackMenu()
        {
            // Leaving the combat before it ends counts as a loss and applies the loss impact
            // without the lose sound or event.
            if (_state != CombatState.End)
            {
                _state = CombatState.End;
                ApplyLoseImpact();
            }

            _gameManager.LoadMainMenu(new MainMenuInitData()
            {
                LoadMap = true,
                LoadCutScene = (_scoreManager.Win ? _initData.Level.endCutsceneName : string.Empty),
                MapFocusOnLevel = _initData.Level
            });
        }

        /// <summary>
        /// Requires a point named "Start" and, when the level has a hero, that hero's progress;
        /// either one missing throws. With no hero, nothing is spawned but Process still switches
        /// to Run.
        /// </summary>
        private void SpawnPlayer()
        {
            Point startPoint = _targetsManager.GetPoint("Start");
            if (startPoint == null)
            {
                throw new SystemException("Start point is null.");
            }
            HeroData heroData = InitData.Hero;
            if (heroData != null)
            {
                Hero heroProgress = _progress.GetHeroProgress(heroData);
                if (heroProgress == null)
                {
                    throw new SystemException("HeroProgress is null.");
                }
                // Group 0 keeps the hero out of the enemy scaling in Spawn. Y is fixed at 1, so
                // the random height is never used.
                const int HERO_GROUP_ID = 0;
                var personInitData = new PersonInitData("Player")
                {
                    x = startPoint.X,
                    y = 1,
                    groupId = HERO_GROUP_ID,
                    direction = Direction.Right,
                    items = heroProgress.Items
                };
                Player = Spawn(heroData.Person, personInitData);
            }
        }

        private float GetSpawnRandomY()
        {
            float middleLine = 1;
            float randomRange = UnityEngine.Random.Range(0.001f, 1f);
            float width = 0.5f;
            return middleLine + randomRange * width;
        }

        public void SetTimeScale(float timeScale)
        {
            _timeScale = timeScale;
        }

        public void SetEnemyDamageMultiplier(float value)
        {
            _enemyDamageMultiplier = value;
        }

        public void SetEnemyHpMultiplier(float value)
        {
            _enemyHpMultiplier = value;
        }

        public void SetAllowedRebornCount(int value)
        {
            _allowedRebornCount = value;
        }
    }
}
