/*
 * Keeps the player's meta-game profile in memory: currencies, hearts with timed recovery,
 * settings, heroes, items, levels and trader state. OnInit loads it once, Process adds recovered
 * hearts every frame, and LateProcess writes it about every _saveCheckInterval real seconds. Load
 * and ToSaveData convert between UserSave and the live objects; items load before heroes so heroes
 * can link to them. Nothing goes to the platform until LoadPlatformSave has run, since only it
 * sets _platformSave.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TorvaRio.DeadlyRage.Items;
using UnityEngine;

namespace TorvaRio.DeadlyRage.Managers
{
	/// <summary>
	/// Holds the player's profile. It is loaded on Init from a TestProgress with test set, else from
	/// the local save, else built for a new player from UserDataStorage, and saved as UserSave JSON
	/// through PlayerPrefs when it changed and when the application pauses or quits.
	/// </summary>
	public class ProgressManager : Manager<IProgressManager>, IProgressManager
	{
		private const string SaveKey = "UserSave";
		/// <summary>
		/// TryRead rejects a stored save whose version differs, which then leads to a fresh
		/// profile.
		/// </summary>
		public const int SaveVersion = 3;

		[SerializeField] private UserDataStorage _userData;
		[SerializeField] private LevelDataStorage _levelDataStorage;
		/// <summary>
		/// Real seconds between checks whether the profile changed since it was last saved.
		/// </summary>
		[SerializeField] private float _saveCheckInterval = 1f;

		private DataStorage _dataStorage;
		private IPlatformManager _platformManager;
		private TestProgress _testProgress;

		private int _gold;
		private int _skull;
		private int _soulStone;
		private int _medal;
		private int _heart;
		private int _heartInGame;
		/// <summary>
		/// The UTC moment the current recovery period began; it is saved as ticks so recovery
		/// continues across sessions.
		/// </summary>
		private DateTime _heartRecoveryStart;
		private float _soundVolume;
		private float _musicVolume;
		private bool _vibration;
		private string _language;
		private int _helpProgress;
		private bool _acceptPrivacy;
		private DateTime _dailyRewardLastTime;
		private HeroData _lastSelectPerson;
		private int _traderUpgradeLevel;
		private DateTime _traderRefreshTime;
		private readonly List<Item> _items = new List<Item>();
		private readonly List<Hero> _heroes = new List<Hero>();
		private readonly List<Level> _levels = new List<Level>();
		private readonly List<TraderSlot> _traderSlots = new List<TraderSlot>();

		/// <summary>
		/// _hasLocalSave tells LoadPlatformSave whether a platform profile may replace this one;
		/// _platformSave allows platform writes.
		/// </summary>
		private bool _hasLocalSave;
		private bool _platformSave;
		/// <summary>
		/// The last JSON written to each target, so an unchanged profile is not written again.
		/// </summary>
		private string _localJson;
		private string _platformJson;
		private float _saveCheckTime;

		public event Action<int> OnGoldChange;
		public event Action<int> OnSkullChange;
		public event Action<int> OnSoulStoneChange;
		public event Action<int> OnMedalChange;
		public event Action<int> OnHeartChange;

		/// <summary>
		/// Change events fire only when the value really differs.
		/// </summary>
		public int Gold { get => _gold; set => SetCurrency(ref _gold, value, OnGoldChange); }
		public int Skull { get => _skull; set => SetCurrency(ref _skull, value, OnSkullChange); }
		public int SoulStone { get => _soulStone; set => SetCurrency(ref _soulStone, value, OnSoulStoneChange); }
		public int Medal { get => _medal; set => SetCurrency(ref _medal, value, OnMedalChange); }

		public int Heart
		{
			get => _heart;
			set
			{
				// Recovery counts from the moment the hearts drop below the maximum.
				if (value < HeartRecoverMax && _heart >= HeartRecoverMax)
				{
					_heartRecoveryStart = DateTime.UtcNow;
				}
				SetCurrency(ref _heart, value, OnHeartChange);
			}
		}

		public int HeartInGame { get => _heartInGame; set => _heartInGame = value; }
		public int HeartRecoverMax => _userData.heartRecoverMax;
		private TimeSpan HeartRecoveryPeriod => TimeSpan.FromSeconds(_userData.heartRecoveryTime);

		public TimeSpan HeartRecoveryCoolDown
		{
			get
			{
				if (_heart >= HeartRecoverMax) return TimeSpan.Zero;
				// With a 600 s period and 200 s gone, 400 s are left; an overdue period shows as
				// zero until RecoverHearts adds the heart.
				TimeSpan left = HeartRecoveryPeriod - (DateTime.UtcNow - _heartRecoveryStart);
				return left > TimeSpan.Zero ? left : TimeSpan.Zero;
			}
		}

		public float SoundVolume { get => _soundVolume; set => _soundVolume = value; }
		public float MusicVolume { get => _musicVolume; set => _musicVolume = value; }
		public bool IsAudioMute => _soundVolume == 0f && _musicVolume == 0f;
		public bool Vibration { get => _vibration; set => _vibration = value; }
		public string Language { get => _language; set => _language = value; }

		public int HelpProgress { get => _helpProgress; set => _helpProgress = value; }
		public bool IsAcceptPrivacy { get => _acceptPrivacy; set => _acceptPrivacy = value; }
		public DateTime DailyRewardLastTime { get => _dailyRewardLastTime; set => _dailyRewardLastTime = value; }
		public float DailyRewardRecoveryTime => _userData.dailyRewardCoolDown;

		/// <summary>
		/// Falls back to the first opened hero while none was chosen.
		/// </summary>
		public HeroData LastSelectPerson
		{
			// Gives null only when no hero is opened and none was chosen.
			get => _lastSelectPerson != null || _heroes.Count == 0 ? _lastSelectPerson : _heroes[0].HeroData;
			set => _lastSelectPerson = value;
		}

		public List<Level> Levels => _levels;
		public int TraderUpgradeLevel { get => _traderUpgradeLevel; set => _traderUpgradeLevel = value; }
		public List<TraderSlot> TraderSlots => _traderSlots;
		public DateTime TraderRefreshTime { get => _traderRefreshTime; set => _traderRefreshTime = value; }

		protected override void OnInit(Context context)
		{
			_dataStorage = context.Get<DataStorage>();
			_platformManager = context.GetOrNull<IPlatformManager>();
			_testProgress = context.GetOrNull<TestProgress>();
			UserSave save;
			if (_testProgress != null && _testProgress.test)
			{
				// A test profile counts as a local save, so LoadPlatformSave never replaces it.
				save = _testProgress.ToSaveData();
				_hasLocalSave = true;
			}
			else if (TryRead(PlayerPrefs.GetString(SaveKey), out save))
			{
				_hasLocalSave = true;
			}
			else
			{
				// A new profile leaves _hasLocalSave false, so a signed-in player's platform copy
				// can still replace it.
				save = CreateNewSave();
			}
			Load(save);
		}

		protected override void Process()
		{
			RecoverHearts();
		}

		protected override void LateProcess()
		{
			// Unscaled time keeps saving when the game's time scale is 0.
			_saveCheckTime += Time.unscaledDeltaTime;
			if (_saveCheckTime >= _saveCheckInterval)
			{
				_saveCheckTime = 0f;
				Save();
			}
		}

		private void OnApplicationPause(bool pause)
		{
			// Only a pause saves, and nothing is written before OnInit has loaded the profile.
			if (pause && init) Save();
		}

		private void OnApplicationQuit()
		{
			if (init) Save();
		}

		public Level GetLevelOrNull(LevelData levelData)
		{
			return _levels.Find(level => level.Data == levelData);
		}

		public Hero GetHeroProgress(HeroData heroData)
		{
			return _heroes.Find(hero => hero.HeroData == heroData);
		}

		public void AddHero(Hero hero)
		{
			_heroes.Add(hero);
		}

		public Item GetItem(ItemData itemData)
		{
			return _items.Find(item => item.Data == itemData);
		}

		public void AddItem(Item item)
		{
			_items.Add(item);
		}

		public void RemoveItem(Item item)
		{
			_items.Remove(item);
		}

		public IEnumerator LoadPlatformSave(Action onLoad)
		{
			// Until this has run, a new player's profile must not overwrite the platform's copy.
			if (!_hasLocalSave && _platformManager.IsAuthenticated)
			{
				_platformManager.LoadData();
				// The load task is polled once per frame until it finishes.
				while (!_platformManager.CurrentTask.IsCompleted)
				{
					yield return null;
				}
				// A failed, cancelled, unreadable or other-version platform save leaves the local
				// profile, and onLoad is not called.
				if (!_platformManager.CurrentTask.IsFaulted && !_platformManager.CurrentTask.IsCanceled &&
				    TryRead(_platformManager.GetLoadResult(), out UserSave save))
				{
					Load(save);
					onLoad?.Invoke();
				}
			}
			// Set whatever the outcome, so Save may write to the platform from now on.
			_platformSave = true;
		}

		private static void SetCurrency(ref int field, int value, Action<int> onChange)
		{
			if (field == value) return;
			field = value;
			onChange?.Invoke(value);
		}

		/// <summary>
		/// Adds one heart per full recovery period passed, also the periods passed while the game
		/// was closed, since the start time is saved.
		/// </summary>
		private void RecoverHearts()
		{
			long period = HeartRecoveryPeriod.Ticks;
			if (_heart >= HeartRecoverMax || period <= 0) return;
			// Whole periods passed since the start. With 600 s periods and 1500 s gone, 2 hearts
			// are added and the start moves 1200 s ahead, keeping 300 s toward the next; the total
			// is capped at the maximum.
			long recovered = (DateTime.UtcNow - _heartRecoveryStart).Ticks / period;
			if (recovered <= 0) return;
			_heartRecoveryStart = _heartRecoveryStart.AddTicks(recovered * period);
			// Goes through the Heart setter, so OnHeartChange fires.
			Heart = (int)Math.Min(_heart + recovered, HeartRecoverMax);
		}

		private static bool TryRead(string json, out UserSave save)
		{
			// Empty or missing JSON gives no save, and a version mismatch also counts as
			// unreadable.
			save = string.IsNullOrEmpty(json) ? null : JsonUtility.FromJson<UserSave>(json);
			return save != null && save.version == SaveVersion;
		}

		/// <summary>
		/// The start values, with copies of the start heroes and of the items they wear, so the
		/// asset itself is never changed.
		/// </summary>
		private UserSave CreateNewSave()
		{
			var items = new List<ItemProgressSave>();
			var heroes = new List<HeroProgressSave>();
			foreach (Hero hero in _userData.startHeroesProgress)
			{
				heroes.Add(hero.Save());
				foreach (Item item in hero.Items)
				{
					// An item worn by several start heroes is saved once, matched by name.
					if (!items.Exists(save => save.name == item.ItemName)) items.Add(item.Save());
				}
			}
			return new UserSave
			{
				version = SaveVersion,
				gold = _userData.startGold,
				skull = _userData.startSkull,
				soulStone = _userData.startSoulStone,
				medal = _userData.startMedal,
				heart = _userData.startHeart,
				musicVolume = _userData.startMusicVolume,
				soundVolume = _userData.startSoundVolume,
				vibration = _userData.startVibration,
				language = _userData.startLanguage,
				helpProgress = _userData.startHelpProgress,
				items = items.ToArray(),
				heroes = heroes.ToArray(),
				levels = new LevelProgressSave[0],
				traderSlots = new TraderSlotSave[0]
			};
		}

		private void Load(UserSave save)
		{
			Gold = save.gold;
			Skull = save.skull;
			SoulStone = save.soulStone;
			Medal = save.medal;
			Heart = save.heart;
			// Setting Heart above may have reset the recovery start, and the saved start replaces
			// it here. A stored 0 means none was saved, and recovery counts from now.
			_heartRecoveryStart = save.heartRecoveryTime != 0 ? new DateTime(save.heartRecoveryTime, DateTimeKind.Utc) : DateTime.UtcNow;
			_soundVolume = save.soundVolume;
			_musicVolume = save.musicVolume;
			_vibration = save.vibration;
			_language = save.language;
			_helpProgress = save.helpProgress;
			_acceptPrivacy = save.acceptPrivacy;
			_dailyRewardLastTime = new DateTime(save.dailyRewardLastTime);

			_items.Clear();
			foreach (ItemProgressSave itemSave in save.items)
			{
				_items.Add(Item.Load(itemSave, _dataStorage));
			}
			_heroes.Clear();
			_lastSelectPerson = null;
			foreach (HeroProgressSave heroSave in save.heroes)
			{
				// GetItem lets each hero link to the item objects loaded just above, which is why
				// items must load first.
				Hero hero = Hero.Load(heroSave, _dataStorage, GetItem);
				_heroes.Add(hero);
				if (hero.HeroData.name == save.lastSelectPerson) _lastSelectPerson = hero.HeroData;
			}
			_levels.Clear();
			foreach (LevelProgressSave levelSave in save.levels)
			{
				LevelData levelData = _levelDataStorage.GetLevel(levelSave.name);
				// Saved levels whose names no longer match a level are dropped.
				if (levelData == null) continue;
				Level level = Level.CreateLevel(levelData);
				level.Load(levelSave);
				_levels.Add(level);
			}

			_traderUpgradeLevel = save.traderUpgradeLevel;
			_traderSlots.Clear();
			foreach (TraderSlotSave slotSave in save.traderSlots)
			{
				// An empty name is read back as an empty slot.
				_traderSlots.Add(new TraderSlot { item = string.IsNullOrEmpty(slotSave.item) ? null : _dataStorage.GetItemData(slotSave.item) });
			}
			_traderRefreshTime = new DateTime(save.traderRefreshTime, DateTimeKind.Utc);
		}

		private UserSave ToSaveData()
		{
			var levels = new List<LevelProgressSave>();
			foreach (Level level in _levels)
			{
				// Loading opens every saved level, so closed ones are left out.
				if (level.Open) levels.Add(level.Save());
			}
			return new UserSave
			{
				version = SaveVersion,
				gold = _gold,
				skull = _skull,
				soulStone = _soulStone,
				medal = _medal,
				heart = _heart,
				heartRecoveryTime = _heartRecoveryStart.Ticks,
				musicVolume = _musicVolume,
				soundVolume = _soundVolume,
				vibration = _vibration,
				language = _language,
				helpProgress = _helpProgress,
				acceptPrivacy = _acceptPrivacy,
				dailyRewardLastTime = _dailyRewardLastTime.Ticks,
				lastSelectPerson = LastSelectPerson != null ? LastSelectPerson.name : string.Empty,
				items = _items.ConvertAll(item => item.Save()).ToArray(),
				heroes = _heroes.ConvertAll(hero => hero.Save()).ToArray(),
				levels = levels.ToArray(),
				traderUpgradeLevel = _traderUpgradeLevel,
				traderSlots = _traderSlots.ConvertAll(slot => new TraderSlotSave { item = slot.item != null ? slot.item.name : string.Empty }).ToArray(),
				traderRefreshTime = _traderRefreshTime.Ticks
			};
		}

		/// <summary>
		/// Writes only what changed since the last write. The platform gets its copy when the
		/// player is signed in and the platform has no task running.
		/// </summary>
		private void Save()
		{
			// A test profile with saveChanges off is never written anywhere.
			if (_testProgress != null && _testProgress.test && !_testProgress.saveChanges) return;
			string json = JsonUtility.ToJson(ToSaveData());
			if (json != _localJson)
			{
				_localJson = json;
				PlayerPrefs.SetString(SaveKey, json);
				PlayerPrefs.Save();
			}
			// The platform copy is sent only after LoadPlatformSave has run, only when it differs
			// from the last one sent, and never while a platform task is still running.
			if (_platformSave && json != _platformJson && _platformManager.IsAuthenticated &&
			    (_platformManager.CurrentTask == null || _platformManager.CurrentTask.IsCompleted))
			{
				_platformJson = json;
				_platformManager.SaveData(json);
			}
		}
	}
}
