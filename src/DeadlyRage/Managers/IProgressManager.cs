using System;
using System.Collections;
using System.Collections.Generic;
using TorvaRio.DeadlyRage.Items;

namespace TorvaRio.DeadlyRage
{
	/// <summary>
	/// The saved player profile: currencies, hearts, settings, menu state, owned items and heroes,
	/// level progress and the trader's stock.
	/// </summary>
	public interface IProgressManager
	{
		int Gold { get; set; }
		int Skull { get; set; }
		int SoulStone { get; set; }
		int Medal { get; set; }
		int Heart { get; set; }
		event Action<int> OnGoldChange;
		event Action<int> OnSkullChange;
		event Action<int> OnSoulStoneChange;
		event Action<int> OnMedalChange;
		event Action<int> OnHeartChange;

		/// <summary>
		/// Hearts at stake during a fight.
		/// </summary>
		int HeartInGame { get; set; }
		int HeartRecoverMax { get; }
		/// <summary>
		/// Time left until the next heart is recovered.
		/// </summary>
		TimeSpan HeartRecoveryCoolDown { get; }

		/// <summary>
		/// Volumes run from 0 to 100.
		/// </summary>
		float SoundVolume { get; set; }
		float MusicVolume { get; set; }
		bool IsAudioMute { get; }
		bool Vibration { get; set; }
		string Language { get; set; }

		int HelpProgress { get; set; }
		bool IsAcceptPrivacy { get; set; }
		/// <summary>
		/// DateTime.MinValue until the first daily reward check.
		/// </summary>
		DateTime DailyRewardLastTime { get; set; }
		/// <summary>
		/// In seconds.
		/// </summary>
		float DailyRewardRecoveryTime { get; }
		HeroData LastSelectPerson { get; set; }

		List<Level> Levels { get; }
		Level GetLevelOrNull(LevelData levelData);
		/// <summary>
		/// Null when the hero is not opened.
		/// </summary>
		Hero GetHeroProgress(HeroData heroData);
		void AddHero(Hero hero);
		/// <summary>
		/// The owned item, or null.
		/// </summary>
		Item GetItem(ItemData itemData);
		void AddItem(Item item);
		void RemoveItem(Item item);

		int TraderUpgradeLevel { get; set; }
		List<TraderSlot> TraderSlots { get; }
		/// <summary>
		/// When the trader's refresh cool-down ends.
		/// </summary>
		DateTime TraderRefreshTime { get; set; }

		/// <summary>
		/// Takes the platform's saved copy when no local save was found at start and the player is
		/// signed in (onLoad runs when it did); from then on saves also go to the platform.
		/// </summary>
		IEnumerator LoadPlatformSave(Action onLoad);
	}
}
