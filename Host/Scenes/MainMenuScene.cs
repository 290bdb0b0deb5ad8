// The "MainMenu" scene: MainMenuManager with its variables and tutorial tree, MainMenuUI with every window it names (the
// windows start inactive; MainMenuUI activates them), one MapPoint per map point of the levels, the pool, fader and tutorial.
using System.Linq;
using TorvaRio.BehaviourTree;
using TorvaRio.DeadlyRage;
using TorvaRio.DeadlyRage.Combat.Managers;
using TorvaRio.DeadlyRage.Managers;
using TorvaRio.DeadlyRage.Triggers;
using TorvaRio.DeadlyRage.UI;
using TorvaRio.Utilities;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Host.Kit;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// Opened by the About window's Site button.
        /// </summary>
        public const string SiteUrl = "https://example.com/about";

        private static void MainMenu()
        {
            CameraAndEvents();
            Go("ObjectPool").AddComponent<ObjectPool>();
            Add<ScreenFader>(null, "ScreenFader");
            Go("TutorialManager").AddComponent<TutorialManager>();
            GameObject menuObject = Go("MainMenuManager");
            var variables = menuObject.AddComponent<VariablesStorage>();
            // The tutorial tree reads HelpProgress and LoadGameButton, which are added to this
            // VariablesStorage further down under the same names.
            Set(menuObject.AddComponent<MainMenuManager>(), ("_backgroundMusic", Silence), ("_marketData", C.Market), ("_tutorial", Tutorial()));

            Transform root = Go("MenuCanvas").transform;
            var ui = root.gameObject.AddComponent<MainMenuUI>();
            var map = Map(root);
            var top = TopBar(root);
            var start = Add<StartWindow>(root, "StartWindow", false);
            Label(start.transform, "Title", "UI/Start/Title");
            // Kept so the tutorial can point its hint at this button through the LoadGameButton
            // variable.
            Button loadGame = Btn(start.transform, "LoadGame", start.LoadGame, "UI/Start/LoadGame");
            Btn(start.transform, "Options", start.OpenOptionsPanel, "UI/Start/Options");
            Btn(start.transform, "About", start.OpenAboutUsPanel, "UI/Start/About");
            var about = Add<AboutWindow>(root, "AboutWindow", false);
            Label(about.transform, "Text", "UI/About/Text");
            Btn(about.transform, "Site", () => about.OpenWWW(SiteUrl), "UI/About/Site");
            Btn(about.transform, "Logo", about.OnGodMode);
            Btn(about.transform, "Close", about.Close, "UI/Close");
            var privacy = Add<PrivacyAgreement>(root, "PrivacyAgreement", false);
            Label(privacy.transform, "Text", "UI/Privacy/Text");
            Btn(privacy.transform, "Accept", privacy.Accept, "UI/Privacy/Accept");
            var options = Options(root);
            var selection = LevelSelection(root);
            var heroes = HeroSettings(root);
            var market = Market(root);
            var daily = Add<DailyRewardWindow>(root, "DailyRewardWindow", false);
            Label(daily.transform, "Title", "UI/Daily/Title");
            Btn(daily.transform, "Get", daily.GetReward, "UI/Daily/Get");
            Set(daily, ("_doubleReward", Btn(daily.transform, "Double", daily.DoubleReward, "UI/Daily/Double")));
            var hint = Add<Hint>(root, "Hint", false);
            Set(hint, ("_hintText", Label(hint.transform, "Text", "")));
            // Field names are given as text, so each must match a private field of MainMenuUI by
            // name; the compiler does not check them.
            Set(ui, ("_mapPanel", map), ("_aboutWindow", about), ("_dialogUI", Dialog(root, "Dialog")), ("_imageDialogUI", Dialog(root, "RewardDialog")),
                ("_mainPanel", start), ("_topPanel", top), ("_levelSelectionPanel", selection), ("_marketPanelUI", market), ("_heroSettingsPanelUI", heroes),
                ("_optionsPanel", options), ("_dailyRewardWindow", daily), ("_privacyAgreement", privacy), ("_hintPanel", hint),
                ("_blackPanel", Go("BlackPanel", root, false)));
            // HelpProgress starts at 0, so the menu tutorial runs.
            variables.Add(IntegerVar.CreateVariable("HelpProgress", 0));
            variables.Add(GameObjectVar.CreateVariable("LoadGameButton", loadGame.gameObject));
            // Comes after every explicit Set and before the wiring below, which reaches fields the
            // filler makes.
            FillNew();

            // What the scene wires in the inspector to fields the filler made.
            OnToggle(start, "_audioMute", start.ChangeSoundMute);
            // Found by the name LevelSelection gives it, so the two names must agree.
            OnToggle(selection.transform.Find("AudioMute").GetComponent<ToggleButton>(), selection.ChangeSoundMute);
            OnToggle(options, "_vibration", options.OnVibrationChange);
            OnToggle(options, "_googlePlayButton", options.OnGooglePlayChange);
            Click(options, "_exitButton", options.Exit);
        }

        // Shows a hint at "Load game" until it is pressed, once: HelpProgress goes from 0 to 1.
        private static BehaviourTreeData Tutorial()
        {
            BehaviourTreeData tree = Tree("MenuTutorial");
            // A sequence stops at its first failing child. While HelpProgress is below 1 it makes
            // Load game send HelpLoadGame when pressed, shows the hint and then sets HelpProgress
            // to 1. After that, the first check fails and nothing else runs.
            var root = Node<Sequence>(tree, null);
            Node<IsIntegerVariableCompare>(tree, root, ("first", IntegerVar.CreateVariable("HelpProgress")), ("compareType", CompareType.Less),
                ("second", IntegerVar.CreateConstant(1)));
            // The message sent here is the hint's close message, so the two strings must match.
            Node<SetMsgButtonPress>(tree, root, ("_target", GameObjectVar.CreateVariable("LoadGameButton")), ("_targetType", SetMsgPressTargetType.Button),
                ("_msg", "HelpLoadGame"));
            Node<ShowHint>(tree, root, ("_positionVar", GameObjectVar.CreateVariable("LoadGameButton")), ("_text", "Help/Tutorial/LoadGame"),
                ("_direction", HintDirection.LeftBottom), ("_closeMsg", "HelpLoadGame"));
            Node<SetIntegerVariable>(tree, root, ("variable", IntegerVar.CreateVariable("HelpProgress")), ("value", IntegerVar.CreateConstant(1)));
            return tree;
        }

        private static MapWindow Map(Transform root)
        {
            var map = Add<MapWindow>(root, "MapWindow", false);
            ((RectTransform)map.transform).sizeDelta = new Vector2(1920, 1080);
            var scroll = Add<ScrollRect>(map.transform, "MapScroll");
            var content = (RectTransform)Go("Content", scroll.transform).transform;
            content.sizeDelta = new Vector2(3000, 1080);
            scroll.content = content;
            Set(map, ("_headerKey", "UI/Map/Header"), ("_mapScroll", scroll));
            // One point per distinct map point name, however many levels share it.
            string[] points = C.Levels.Levels.Select(l => l.mapPointName).Distinct().ToArray();
            for (int i = 0; i < points.Length; i++)
            {
                var point = Add<MapPoint>(content, points[i]);
                ((RectTransform)point.transform).anchoredPosition = new Vector2(-1300 + 500 * i, 0);
                Set(point, ("_completedColor", new Color(0.5f, 0.5f, 0.5f)), ("_closeColor", new Color(0.3f, 0.3f, 0.3f)), ("_availableColor", Color.white),
                    ("_questAvailableColor", new Color(1f, 0.9f, 0.2f)));
                point.GetComponent<Button>().onClick.AddListener(point.OnButtonPress);
            }
            return map;
        }

        private static TopInfoWindow TopBar(Transform root)
        {
            var top = Add<TopInfoWindow>(root, "TopInfoWindow", false);
            GameObject header = Go("Header", top.transform);
            Set(top, ("_header", header), ("_headerText", Label(header.transform, "HeaderText", "")));
            foreach (string currency in new[] { "Gold", "Skull", "SoulStone", "Medal", "Heart" })
            {
                GameObject counter = Go(currency + "Counter", top.transform);
                // "SoulStone" gives "_soulStone", hence _soulStoneCounter, _soulStoneCounterText
                // and _soulStoneHintAnchor.
                string field = "_" + char.ToLowerInvariant(currency[0]) + currency.Substring(1);
                Set(top, (field + "Counter", counter), (field + "CounterText", Add<Text>(counter.transform, currency)),
                    (field + "HintAnchor", (RectTransform)Go(currency + "HintAnchor", counter.transform).transform));
                // Medal has no not-enough key; the others get, e.g., _notEnoughGoldKey =
                // "UI/NotEnough/Gold".
                if (currency != "Medal") Set(top, ("_notEnough" + currency + "Key", "UI/NotEnough/" + currency));
            }
            // Looked up by the name the loop gave it, so this must come after the loop.
            GameObject timer = Go("HeartTimer", top.transform.Find("HeartCounter"));
            Set(top, ("_heartTimer", timer), ("_heartTimerText", Add<Text>(timer.transform, "Time")),
                ("_heroSettingsButton", Btn(top.transform, "Heroes", top.OpenHeroSettingsPanel, "UI/Top/Heroes")),
                ("_marketButton", Btn(top.transform, "Market", top.OpenMarketPanel, "UI/Top/Market")),
                ("_closeButton", Btn(top.transform, "Close", top.BackMenu, "UI/Close")), ("_pauseButton", Btn(top.transform, "Back", top.BackMenu, "UI/Top/Back")));
            Click(top.transform.Find("SoulStoneCounter").gameObject, top.OpenMoney);
            Click(top.transform.Find("HeartCounter").gameObject, top.OpenBoost);
            return top;
        }

        private static OptionsWindow Options(Transform root)
        {
            var options = Add<OptionsWindow>(root, "OptionsWindow", false);
            Label(options.transform, "Title", "UI/Options/Title");
            // Each volume gets a label and a slider from 0 to 100; the caller adds a "Pct" text
            // under the slider.
            Slider Volume(string name, UnityAction<float> onChange)
            {
                Label(options.transform, name + "Label", "UI/Options/" + name);
                var slider = Add<Slider>(options.transform, name);
                slider.maxValue = 100;
                slider.onValueChanged.AddListener(onChange);
                return slider;
            }
            Slider sound = Volume("Sound", options.OnSoundVolumeChange);
            Set(options, ("_soundVolumeSlider", sound), ("_soundVolumePctText", Add<Text>(sound.transform, "Pct")));
            Slider music = Volume("Music", options.OnMusicVolumeChange);
            Set(options, ("_musicVolumeSlider", music), ("_musicVolumeSliderPctText", Add<Text>(music.transform, "Pct")),
                ("_languageNodePrefab", C.LanguageNodePrefab), ("_languageSlider", Add<ScrollSnapRect>(options.transform, "Language")));
            // Only labels are made here; the vibration and Google Play toggles come from FillNew
            // and are wired in MainMenu after it.
            Label(options.transform, "VibrationLabel", "UI/Options/Vibration");
            Label(options.transform, "GoogleLabel", "UI/Options/Google");
            Btn(options.transform, "Close", options.Close, "UI/Close");
            return options;
        }

        private static HeroSlot HeroNode(Transform parent)
        {
            return Set(Add<HeroSlot>(parent, "HeroNode"), ("_heroSlotPrefab", C.ItemSlotPrefab));
        }

        private static ButtonWithText TextButton(Transform parent, string name, UnityAction action)
        {
            var button = Add<ButtonWithText>(parent, name);
            button.GetComponent<Button>().onClick.AddListener(action);
            // Named "Label", which the screen dump never lists as an entry of its own under a
            // Selectable.
            return Set(button, ("_label", Add<LocalizedText>(button.transform, "Label")));
        }

        private static DialogHint Dialog(Transform parent, string name)
        {
            var dialog = Add<DialogHint>(parent, name, false);
            Button ok = Btn(dialog.transform, "Ok", dialog.Ok);
            Button cancel = Btn(dialog.transform, "Cancel", dialog.Cancel);
            // The same builder makes the main dialog, the reward dialog and the sell hint.
            return Set(dialog, ("_dialogHeader", Label(dialog.transform, "Header", "")), ("_dialogText", Label(dialog.transform, "Text", "")),
                ("_rewardLine", Add<CurrencyLine>(dialog.transform, "Reward")), ("_okButton", ok.gameObject), ("_okButtonText", Add<LocalizedText>(ok.transform, "Label")),
                ("_cancelButton", cancel.gameObject), ("_cancelButtonText", Add<LocalizedText>(cancel.transform, "Label")));
        }

        private static LevelSelectionWindow LevelSelection(Transform root)
        {
            var selection = Add<LevelSelectionWindow>(root, "LevelSelectionWindow", false);
            LocalizedText rewardLabel = Label(selection.transform, "RewardLabel", "UI/Level/Reward");
            Btn(selection.transform, "Start", selection.StartLevel, "UI/Level/Start");
            Add<ToggleButton>(selection.transform, "AudioMute");
            return Set(selection, ("_heroNode", HeroNode(selection.transform)), ("_description", Label(selection.transform, "Description", "")),
                ("_rewardLabel", rewardLabel), ("_rewardLine", Add<CurrencyLine>(rewardLabel.transform, "Reward")),
                ("_nextHeroButton", Btn(selection.transform, "NextHero", null, "UI/Next")),
                ("_openLeaderboardButton", Btn(selection.transform, "Leaderboard", selection.OpenLeaderboard, "UI/Level/Leaderboard")),
                ("_questImage", Add<Image>(selection.transform, "QuestImage")), ("_npsNameKey", "Hero/Npc/Name"));
        }

        private static HeroSettingsWindow HeroSettings(Transform root)
        {
            var heroes = Add<HeroSettingsWindow>(root, "HeroSettingsWindow", false);
            return Set(heroes, ("_headerKey", "UI/Heroes/Header"), ("_sellHintTextKey", "UI/Heroes/SellHint"), ("_heroNodeUI", HeroNode(heroes.transform)),
                ("_itemElementPrefab", C.ItemSlotPrefab), ("_minItemCount", 8), ("_nextHeroButton", Btn(heroes.transform, "NextHero", heroes.NextHero, "UI/Next")),
                ("_itemNameText", Label(heroes.transform, "ItemName", "")), ("_itemLevelText", Label(heroes.transform, "ItemLevel", "UI/Heroes/Level")),
                ("_itemDescriptionText", Label(heroes.transform, "ItemDescription", "")),
                ("_buyButton", TextButton(heroes.transform, "Buy", heroes.BuySelectedItem)), ("_upgradeButton", TextButton(heroes.transform, "Upgrade", heroes.UpgradeSelectItem)),
                ("_sellButton", Btn(heroes.transform, "Sell", heroes.SellSelectItem, "UI/Heroes/Sell")), ("_sellHint", Dialog(heroes.transform, "SellHint")));
        }

        private static MarketWindow Market(Transform root)
        {
            var market = Add<MarketWindow>(root, "MarketWindow", false);
            var tabs = Add<ToggleGroup>(market.transform, "Tabs");
            Toggle Tab(string name)
            {
                // Each tab joins the tab group, and the market keeps the same group as
                // _tapToggleGroup.
                var toggle = Set(Add<Toggle>(tabs.transform, name), ("_group", tabs));
                // Named "Label", so the screen dump never lists it apart from its toggle.
                Label(toggle.transform, "Label", "UI/Market/" + name);
                return toggle;
            }
            // These are CanvasGroups, so the screen dump counts a tab panel as hidden when its
            // group is transparent and ignores raycasts.
            var itemTap = Add<CanvasGroup>(market.transform, "ItemTap");
            var boostTap = Add<CanvasGroup>(market.transform, "BoostTap");
            var traderTap = Add<CanvasGroup>(market.transform, "TraderUpgradeTap");
            GameObject description = Go("Description", market.transform);
            Set(market, ("_headerKey", "UI/Market/Header"), ("_levelMaxKey", "UI/Market/LevelMax"), ("_refreshTextKey", "UI/Market/Refresh"),
                ("_traderLevelKey", "UI/Market/TraderLevel"), ("_traderLevelCurrentKey", "UI/Market/TraderCurrent"), ("_traderLevelNextKey", "UI/Market/TraderNext"),
                ("_traderLevelMaxKey", "UI/Market/TraderMax"), ("_traderItemQualityKey", "UI/Market/TraderQuality"), ("_traderPotionQualityKey", "UI/Market/TraderPotion"),
                ("_traderModifierGoldKey", "UI/Market/TraderGold"), ("_traderModifierSkullKey", "UI/Market/TraderSkull"),
                ("_traderModifierEnemyHpKey", "UI/Market/TraderEnemyHp"), ("_traderModifierEnemyDamageKey", "UI/Market/TraderEnemyDamage"),
                ("_tapToggleGroup", tabs), ("_itemTapToggle", Tab("ItemTab")), ("_moneyTapToggle", Tab("MoneyTab")), ("_potionTapToggle", Tab("PotionTab")),
                ("_boostTapToggle", Tab("BoostTab")), ("_productSlotPrefab", C.ProductSlotPrefab), ("_minItemCount", 8),
                ("_productSlider", Add<ScrollSnapRect>(market.transform, "Products")),
                ("_itemTap", itemTap), ("_refreshButton", TextButton(itemTap.transform, "Refresh", market.RefreshItems)),
                ("_boostTap", boostTap), ("_randomRewardButton", Btn(boostTap.transform, "RandomReward", null, "UI/Market/RandomReward")),
                ("_heartButton", Btn(boostTap.transform, "BuyHeart", null, "UI/Market/BuyHeart")),
                ("_traderUpgradeTap", traderTap), ("_currentLevelTitleText", Label(traderTap.transform, "CurrentTitle", "")),
                ("_currentLevelSubTitleText", Label(traderTap.transform, "CurrentSubTitle", "")),
                ("_currentLevelDescriptionText", Label(traderTap.transform, "CurrentDescription", "")),
                ("_descriptionPanel", description), ("_nameText", Label(description.transform, "Name", "")), ("_levelText", Label(description.transform, "Level", "")),
                ("_descriptionText", Label(description.transform, "Text", "")), ("_costLine", Add<CurrencyLine>(description.transform, "Cost")),
                ("_buyButton", Btn(market.transform, "Buy", market.BuyProduct, "UI/Market/Buy")),
                ("_traderUpgradeButton", Btn(market.transform, "TraderUpgrade", () => market.ShowTraderUpgradeTap(), "UI/Market/TraderUpgrade")));
            return market;
        }
    }
}
