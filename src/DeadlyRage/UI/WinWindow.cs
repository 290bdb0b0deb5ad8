/*
 * Result window that fills its stat fields from the score manager according to the level type,
 * then sets the currency reward line for every supported type. Hero rewards are shown only for
 * story levels.
 */
using System;
using TorvaRio.DeadlyRage.Combat;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace TorvaRio.DeadlyRage.UI
{
	public class WinWindow : WindowController
	{
		[FormerlySerializedAs("header")] [SerializeField] private LocalizedText _header;
		[FormerlySerializedAs("killsText")] [SerializeField] private Text _killsText;
		[FormerlySerializedAs("rebornText")] [SerializeField] private Text _rebornText;
		[FormerlySerializedAs("timeText")] [SerializeField] private Text _timeText;
		[FormerlySerializedAs("hpLoseText")] [SerializeField] private Text _hpLoseText;
		[FormerlySerializedAs("killScoreText")] [SerializeField] private Text _killScoreText;
		[FormerlySerializedAs("rewardLine")] [SerializeField] private RewardLine _rewardLine;
		
		[FormerlySerializedAs("winDescriptionText")] [SerializeField] private LocalizedText _winDescriptionText;

		private IScoreManager _scoreManager;
		private ISurvivalManager _survivalManager;

		public event Action OnBackMenu;

		protected override void OnInit(Context context)
		{
			_scoreManager = context.Get<IScoreManager>();
			_survivalManager = context.Get<ISurvivalManager>();
		}

		protected override void ShowAction()
		{
			var combatTime = _scoreManager.CombatTime;

			var levelData = _scoreManager.LevelData;

			// Story shows the win description and reward heroes. Quest shows time, kills, HP lost
			// and reborns. Survival shows time, kills, HP lost and kill score, and puts the
			// current wave into the header's "value" parameter. Fields a type does not use keep
			// their earlier text.
			switch(levelData.type)
			{
				case LevelType.Story:
				{
					_winDescriptionText.Term = levelData.WinDescriptionKey;
					_rewardLine.InitHeroNode(levelData.rewardHeroes);
					break;
				}
				case LevelType.Quest:
				{
					// Only the minutes component is shown, so a 65 min 7 s combat shows "05:07".
					_timeText.text = $"{combatTime.Minutes:D2}:{combatTime.Seconds:D2}";
					_killsText.text = _scoreManager.Kills.ToString();
					_hpLoseText.text = _scoreManager.HpLose.ToString();
					_rebornText.text = _scoreManager.Reborns.ToString();
					break;
				}
				case LevelType.Survival:
				{
					_timeText.text = $"{combatTime.Minutes:D2}:{combatTime.Seconds:D2}";
					_killsText.text = _scoreManager.Kills.ToString();
					_hpLoseText.text = _scoreManager.HpLose.ToString();
					_killScoreText.text = _scoreManager.KillScore.ToString();
					_header.SetParameterValue("value", _survivalManager.Wave, true);
					break;
				}
				default:
					// An unknown level type throws before the reward line is filled.
					throw new Exception();
			}
				
			var reward = _scoreManager.GetLevelReward();
			
			// Only gold, soul stones, skulls and medals are passed to the reward line; hearts are
			// not.
			_rewardLine.Init(new CurrencyData()
			{
				gold = reward.gold,
				soulStone = reward.soulStone,
				skull = reward.skull,
				medal = reward.medal
			});
		}

		public void BackMenu()
		{
			OnBackMenu?.Invoke();
		}
	}
}
