/*
 * Shows the briefing for one level, which must be set through Level before the window opens: its
 * description, quest marker, rewards, leaderboard button and a hero picker whose contents depend
 * on the level's player type. The picker shows one fixed hero, any hero with progress, or an NPC
 * view, and only a list of two or more heroes lets NextHero cycle. StartLevel checks hearts
 * against the level cost and hands the level and chosen hero to the main menu manager. Clicks on
 * the hero's item slots are forwarded through OnSelectSlotItem.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace TorvaRio.DeadlyRage.UI
{
	public class LevelSelectionWindow : WindowController
	{
		[FormerlySerializedAs("heroNode")]
		[SerializeField]
		private HeroSlot _heroNode;

		[FormerlySerializedAs("description")]
		[SerializeField]
		private LocalizedText _description;

		[FormerlySerializedAs("questImage")]
		[SerializeField]
		private Image _questImage;

		[FormerlySerializedAs("npsNameKey")]
		[SerializeField]
		private string _npsNameKey;
		
		[FormerlySerializedAs("nextHeroButton")]
		[SerializeField]
		private Button _nextHeroButton;

		[FormerlySerializedAs("rewardLine")]
		[SerializeField]
		private CurrencyLine _rewardLine;

		[SerializeField]
		private TextContainer _rewardLabel;

		[SerializeField]
		private Button _openLeaderboardButton;
		
		/// <summary>
		/// Must be set before showing, since ShowAction and StartLevel read it; CloseAction clears
		/// it.
		/// </summary>
		public LevelData Level
		{
			set => _level = value;
		}
		
		private HeroData _selectHero;
		private LevelData _level;
		private DataStorage _dataStorage;
		private IProgressManager _progress;
		private IAudioManager _audioManager;
		private IEventManager _eventManager;
		private IMainMenuManager _mainMenuManager;
		private ILeaderboardManager _leaderboardManager;

		/// <summary>
		/// Raised with the item type of a clicked hero slot, after the hero node's toggles are
		/// switched off.
		/// </summary>
		public event Action<ItemType> OnSelectSlotItem;

		private List<HeroData> _allowedHeroes = new List<HeroData>();
		
		protected override void OnInit(Context context)
		{
			_dataStorage = context.Get<DataStorage>();
			_progress = context.Get<IProgressManager>();
			_audioManager = context.Get<IAudioManager>();
			_mainMenuManager = context.Get<IMainMenuManager>();
			_eventManager = context.Get<IEventManager>();
			_leaderboardManager = context.Get<ILeaderboardManager>();

			_nextHeroButton.onClick.AddListener(NextHero);
		}
		
		protected override void ShowAction()
		{
			_description.Term = _level.DescriptionKey;
			InitHeroSelector();

			_questImage.gameObject.SetActive(_level.type == LevelType.Quest);
			
			LevelReward reward = _mainMenuManager.GetLevelReward(_level);
			
			_rewardLine.Init(new CurrencyData
			{
				gold = reward.gold,
				soulStone = reward.soulStone,
				skull = reward.skull,
				medal = reward.medal
			});

			// The reward label is hidden when all four currencies are zero.
			_rewardLabel.gameObject.SetActive(reward.gold != 0 || reward.soulStone != 0 || reward.skull != 0 || reward.medal != 0);
			
			_eventManager.TriggerEvent(new ChangeTopPanelInformation
			{
				header = _level.MapPointNameKey,
				
				heart = true,
				soulStone = true,
				gold = true,

				backButtonType = BackButtonType.Close
			});

			// The leaderboard button appears only when the level has a non-empty leaderboard id.
			bool leaderboardExist = !string.IsNullOrEmpty(_level.leaderboardId);
			
			_openLeaderboardButton.gameObject.SetActive(leaderboardExist);
		}

		public override void Restore()
		{
			base.Restore();

			// Clearing the selection first makes SelectHero re-init the hero node instead of
			// returning early.
			_selectHero = null;
			
			ShowAction();
		}
		
		private void InitHeroSelector()
		{
			HeroData targetHero = null;
			_allowedHeroes.Clear();
			
			switch (_level.playerType)
			{
				// OneHero requires progress for the level's hero and throws otherwise.
				case LevelPlayerType.OneHero:
				{
					HeroData heroData = _level.hero;
					Hero hero = _progress.GetHeroProgress(heroData);

					if (hero == null)
					{
						throw new SystemException("Hero mast be onep.");
					}

					_allowedHeroes.Add(heroData);
					targetHero = heroData;
				}
					break;
				// Every hero with progress is allowed. The last selected hero becomes the target
				// only if it is among them; otherwise the target stays null and the NPC view is
				// shown.
				case LevelPlayerType.AllHeroes:
				{
					foreach (HeroData heroData in _dataStorage.Heroes)
					{
						Hero hero = _progress.GetHeroProgress(heroData);
						
						if (hero == null)
						{
							continue;
						}
						
						_allowedHeroes.Add(heroData);

						if (heroData == _progress.LastSelectPerson)
						{
							targetHero = heroData;
						}
					}
				}
					break;
				// NotHero leaves the list empty and the target null.
				case LevelPlayerType.NotHero:
					break;
				default:
					throw new Exception();
			}
			
			SelectHero(targetHero);
		}
		
		private void SelectHero(HeroData hero)
		{
			// Null is never skipped, so the NPC view is re-initialised every time.
			if (hero != null && _selectHero == hero)
			{
				return;
			}

			_selectHero = hero;

			if (hero != null)
			{
				Hero heroProgress = _progress.GetHeroProgress(hero);
				_heroNode.Init(heroProgress, _dataStorage);
				if (_level.playerType != LevelPlayerType.NotHero)
				{
					_progress.LastSelectPerson = _selectHero;
				}
			}
			else
			{
				_heroNode.InitNPS(_dataStorage);
			}
			
			// The slot handler is set for both the hero and the NPC views.
			_heroNode.SetItemSlotAction(OnSelectItem);
			
			_nextHeroButton.interactable = _allowedHeroes.Count > 1;
		}

		private void OnSelectItem(ItemType itemType)
		{
			_heroNode.SetAllTogglesOff();
			
			OnSelectSlotItem?.Invoke(itemType);
		}

		public void NextHero()
		{
			if (_selectHero == null)
			{
				return;
			}

			// Wraps like a ring: the last index goes back to 0.
			int index = _allowedHeroes.IndexOf(_selectHero);
			int nextIndex;
			if (index == _allowedHeroes.Count - 1)
			{
				nextIndex = 0;
			}
			else
			{
				nextIndex = index + 1;
			}

			index = nextIndex;

			HeroData newHero = _allowedHeroes[index];
			
			SelectHero(newHero);
		}

		protected override void CloseAction()
		{
			_level = null;
			_selectHero = null;
			_allowedHeroes.Clear();
		}

		public void StartLevel()
		{
			// Not enough hearts for the level cost shows the heart hint and loads nothing.
			if (_progress.Heart < _level.levelCost)
			{
				_eventManager.TriggerEvent(new ShowNotEnoughCurrencyHint
				{
					currencyType = CurrencyType.Heart
				});
				
				return;
			}

			HeroData heroData;

			switch (_level.playerType)
			{
				case LevelPlayerType.OneHero:
					heroData = _level.hero;
					break;
				case LevelPlayerType.AllHeroes:
					// Only AllHeroes uses the picked hero; OneHero always passes the level's fixed
					// hero, and NotHero passes null.
					heroData = _selectHero;
					break;
				case LevelPlayerType.NotHero:
					heroData = null;
					break;
				default:
					throw new Exception();
			}

			_mainMenuManager.LoadCombat(_level, heroData);
		}

		public void ChangeSoundMute(bool mute)
		{
			_audioManager.AudioMute(mute);
		}

		public void OpenLeaderboard()
		{
			_leaderboardManager.OpenLeaderboard(_level.leaderboardId);
		}
	}
}
