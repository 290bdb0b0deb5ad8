// The fight's scenes, built in code: "Combat" (the combat managers in their Awake order, the camera, the pool, gestures,
// fader, and CombatUI with the HUD and every window it names) and, per level, its logic scene (points, blocks, camera
// borders, the trigger trees, a global VariablesStorage) and graphics scene (background music, parallax layers).
using TorvaRio.BehaviourTree;
using TorvaRio.DeadlyRage;
using TorvaRio.DeadlyRage.Combat;
using TorvaRio.DeadlyRage.Combat.Managers;
using TorvaRio.DeadlyRage.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Host.Kit;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// Builds the scene shared by every fight. The objects are created in the order listed,
        /// which for the managers is their Awake order. The canvas and its windows come after, and
        /// the toggle and click handlers are attached only once FillNew has run.
        /// </summary>
        internal static void CombatScene()
        {
            GameObject cameraObject = Go("CombatCamera");
            // The tag lets the camera be found by tag. The Camera component is added in the same
            // expression and handed to CombatCamera's _thisCamera, so both sit on one object next
            // to the AudioListener.
            cameraObject.tag = "CombatCamera";
            cameraObject.AddComponent<AudioListener>();
            Set(cameraObject.AddComponent<CombatCamera>(), ("_thisCamera", cameraObject.AddComponent<Camera>()));
            Go("EventSystem").AddComponent<EventSystem>();
            // The combat manager registers the lists and the targets that the others fetch in Awake.
            Set(Go("CombatManager").AddComponent<CombatManager>(), ("_marketData", C.Market));
            Set(Go("ScoreManager").AddComponent<ScoreManager>(), ("_marketData", C.Market));
            Go("SurvivalManager").AddComponent<SurvivalManager>();
            Go("PlayerController").AddComponent<PlayerController>();
            Go("TutorialManager").AddComponent<TutorialManager>();
            Go("CombatObjectsManager").AddComponent<CombatObjectsManager>();
            Go("TriggerManager").AddComponent<TriggerManager>();
            Go("PersonAIManager").AddComponent<PersonAIManager>();
            Go("ParallaxLayerManager").AddComponent<ParallaxLayerManager>();
            Go("CombatCutsceneManager").AddComponent<CombatCutsceneManager>();
            Go("GestureDetector").AddComponent<GestureDetector>();
            Go("ObjectPool").AddComponent<ObjectPool>();
            // The fader is added with no parent, at the scene root.
            Add<ScreenFader>(null, "ScreenFader");

            Transform root = Go("CombatCanvas").transform;
            // CombatUI sits on the canvas root, and every panel and window below is a child of
            // that root.
            var ui = root.gameObject.AddComponent<CombatUI>();
            var hud = CombatHud(root);
            var options = Options(root);
            // The exit button is set in a second step because Btn needs the options panel's own
            // Exit method, which exists only once the panel has been added.
            Set(options, ("_exitButton", Btn(options.transform, "Exit", options.Exit, "UI/Combat/Exit").gameObject));
            var reborn = Add<RebornWindow>(root, "RebornWindow", false);
            Label(reborn.transform, "Title", "UI/Combat/Reborn");
            Btn(reborn.transform, "BuySoulStone", reborn.BuySoulStone, "UI/Combat/BuySoulStone");
            Btn(reborn.transform, "Cancel", reborn.CancelReborn, "UI/Cancel");
            // Kept in a variable because the button is used twice: the Cost text becomes its
            // child, and the button itself goes into _buyRebornButton.
            Button buyReborn = Btn(reborn.transform, "BuyReborn", reborn.BuyReborn, "UI/Combat/BuyReborn");
            Set(reborn, ("_timeSlider", Add<Slider>(reborn.transform, "Time")), ("_buyRebornButton", buyReborn),
                ("_rebornCostText", Add<Text>(buyReborn.transform, "Cost")), ("_adsRebornButton", Btn(reborn.transform, "AdsReborn", reborn.AdsReborn, "UI/Combat/AdsReborn")));
            var lose = Add<LoseWindow>(root, "LoseWindow", false);
            Label(lose.transform, "Title", "UI/Combat/Lose");
            Btn(lose.transform, "Restart", lose.Restart, "UI/Combat/Restart");
            Btn(lose.transform, "Map", lose.BackMenu, "UI/Combat/Map");
            Btn(lose.transform, "BuyHeart", lose.BuyHeart, "UI/Combat/BuyHeart");
            var hint = Add<Hint>(root, "Hint", false);
            // The hint text starts empty.
            Set(hint, ("_hintText", Label(hint.transform, "Text", "")));
            // The three win windows come from CombatWin and differ only in their object name and
            // header key. Dialog and RewardDialog are separate dialog objects.
            Set(ui, ("_mainPanel", hud), ("_storyWinWindow", CombatWin(root, "StoryWinWindow", "UI/Combat/Win")),
                ("_questWinWindow", CombatWin(root, "QuestWinWindow", "UI/Combat/QuestWin")), ("_survivalWindow", CombatWin(root, "SurvivalWindow", "UI/Combat/SurvivalEnd")),
                ("_loseWindow", lose), ("_optionsPanel", options), ("_marketPanel", Market(root)), ("_topPanel", TopBar(root)), ("_hintPanel", hint),
                ("_dialogUI", Dialog(root, "Dialog")), ("_imageDialogUI", Dialog(root, "RewardDialog")), ("_rebornPanel", reborn),
                ("_exitPopupText", "UI/Combat/ExitQuestion"));
            // Each scene builder here calls FillNew after its last object.
            FillNew();
            // The options panel's vibration and Google Play toggles are wired to its own handlers.
            OnToggle(options, "_vibration", options.OnVibrationChange);
            OnToggle(options, "_googlePlayButton", options.OnGooglePlayChange);
            // Clicking the hint's background goes to the hint's own handler.
            Click(hint.gameObject, hint.OnBackgroundClick);
        }

        // The HUD: hero bars, potion, ult, pause and skip buttons, dialog panel, timer, counters, pet and boss bars.
        private static CombatMainPanelController CombatHud(Transform root)
        {
            GameObject go = Go("Hud", root);
            go.AddComponent<Canvas>();
            go.AddComponent<Animator>();
            var hud = go.AddComponent<CombatMainPanelController>();
            Transform heroPanel = Go("HeroPanel", go.transform).transform;
            heroPanel.gameObject.AddComponent<Animator>();
            // The fury marker strip is 200 by 20 and sits inside the hero panel.
            var markers = (RectTransform)Go("FuryMarkers", heroPanel).transform;
            markers.sizeDelta = new Vector2(200, 20);
            // The single marker is 4 by 20. It hangs from the HUD root, not from the strip, and is
            // passed as _marker.
            var marker = (RectTransform)Go("Marker", go.transform, false).transform;
            marker.sizeDelta = new Vector2(4, 20);
            // Six icons, SkillIcon0 to SkillIcon5, all children of the marker strip.
            var icons = new Image[6];
            for (int i = 0; i < icons.Length; i++)
            {
                icons[i] = Add<Image>(markers, "SkillIcon" + i);
            }
            CanvasGroup potion = Add<CanvasGroup>(go.transform, "PotionPanel");
            Btn(potion.transform, "Potion", hud.UsePotion);
            CanvasGroup ult = Add<CanvasGroup>(go.transform, "UltPanel");
            Btn(ult.transform, "Ult", hud.UseUlt);
            Btn(go.transform, "Pause", hud.Pause, "UI/Combat/Pause");
            Btn(go.transform, "SkipCutscene", hud.SkipCutscene);
            CanvasGroup pet = Add<CanvasGroup>(go.transform, "PetPanel");
            Transform boss = Add<Animator>(go.transform, "BossPanel").transform;
            var dialog = HudPart<DialogPanel>(go.transform, "DialogPanel");
            var timer = HudPart<TimerPanel>(go.transform, "Timer");
            Set(dialog, ("_text", Label(dialog.transform, "Text", "")));
            // Locked skill icons are half grey and open ones white. The timer's Set returns the
            // timer, so it goes straight into _timer with its Time text.
            Set(hud, ("_heroPanel", heroPanel.GetComponent<Animator>()), ("_heroIcon", Add<Image>(heroPanel, "HeroIcon")),
                ("_hpSlider", Add<Slider>(heroPanel, "Hp")), ("_furySlider", Add<Slider>(heroPanel, "Fury")), ("_armorSlider", Add<Slider>(heroPanel, "Armor")),
                ("_furyMarkersContainer", markers), ("_marker", marker), ("_skillIcons", icons), ("_lockSkillIconColor", new Color(0.5f, 0.5f, 0.5f)),
                ("_openSkillIconColor", Color.white), ("_potionPanel", potion), ("_potionImage", Add<Image>(potion.transform, "PotionImage")),
                ("_potionNumberText", Add<Text>(potion.transform, "Number")), ("_ultPanel", ult), ("_ultImage", Add<Image>(ult.transform, "UltImage")),
                ("_petPanel", pet), ("_petIcon", Add<Image>(pet.transform, "PetIcon")), ("_petHpBar", Add<Slider>(pet.transform, "PetHp")),
                ("_bossPanelAnimator", boss.GetComponent<Animator>()), ("_bossIcon", Add<Image>(boss, "BossIcon")), ("_bossHpBar", Add<Slider>(boss, "BossHp")),
                ("_dialogPanel", dialog), ("_timer", Set(timer, ("_timeText", Add<Text>(timer.transform, "Time")))),
                ("_counterPanel", HudCounter(go.transform, "Counter")), ("_goldCounterPanel", HudCounter(go.transform, "GoldCounter")),
                ("_leftArrow", Go("LeftArrow", go.transform, false)), ("_rightArrow", Go("RightArrow", go.transform, false)), ("_skipTextDuration", 2f));
            return hud;
        }

        // A HUD part that shows and hides itself through its CanvasGroup.
        private static T HudPart<T>(Transform parent, string name) where T : Component
        {
            GameObject go = Go(name, parent);
            // The CanvasGroup is added before T, so it is already on the object when T's component
            // is added.
            go.AddComponent<CanvasGroup>();
            return go.AddComponent<T>();
        }

        private static CounterPanel HudCounter(Transform parent, string name)
        {
            var counter = HudPart<CounterPanel>(parent, name);
            // Set returns the counter with its text and icon filled, which makes it the method's
            // result.
            return Set(counter, ("_countText", Add<Text>(counter.transform, "Count")), ("_image", Add<Image>(counter.transform, "Icon")));
        }

        private static WinWindow CombatWin(Transform root, string name, string header)
        {
            var window = Add<WinWindow>(root, name, false);
            GameObject heroes = Go("Heroes", window.transform);
            // The reward line has two hero icon slots, Hero0 and Hero1, under one Heroes node.
            var reward = Set(Add<RewardLine>(window.transform, "Reward"), ("_heroNode", heroes),
                ("_heroIcons", new[] { Add<Image>(heroes.transform, "Hero0"), Add<Image>(heroes.transform, "Hero1") }));
            Btn(window.transform, "Map", window.BackMenu, "UI/Combat/Map");
            // Only the header gets a text key. The description starts empty, and the stat texts
            // have no content here.
            return Set(window, ("_header", Label(window.transform, "Header", header)), ("_winDescriptionText", Label(window.transform, "Description", "")),
                ("_killsText", Add<Text>(window.transform, "Kills")), ("_rebornText", Add<Text>(window.transform, "Reborns")),
                ("_timeText", Add<Text>(window.transform, "Time")), ("_hpLoseText", Add<Text>(window.transform, "HpLost")),
                ("_killScoreText", Add<Text>(window.transform, "KillScore")), ("_rewardLine", reward));
        }

        // Points (the hero starts at "Start"), walls, camera borders, the global variables, and the level's triggers in
        // their execution order; a boss level has a gate that opens to its arena.
        internal static void LevelLogic(LevelData level, CombatContent content)
        {
            Transform points = Go("Points").transform;
            // All points stand at y 1. Arena (20) and Boss (26) lie past x 12, which only a boss
            // level's walls leave open.
            foreach (var (name, x) in new[] { ("Start", 0f), ("SpawnLeft", -8f), ("SpawnRight", 8f), ("Arena", 20f), ("Boss", 26f) })
            {
                Go(name, points).AddComponent<Point>().transform.position = new Vector3(x, 1, 0);
            }
            // The right edge is 32 for a boss level and 12 otherwise. The walls and the right
            // camera border both use it.
            float end = level.boss ? 32 : 12;
            Transform blocks = Go("Blocks").transform;
            // Boss level: LeftWall -12, Gate 12, EndWall 32. Otherwise: LeftWall -12, RightWall
            // 12. The "Gate" name is the block id that LevelTrees turns off before the boss.
            foreach (var (name, x) in level.boss ? new[] { ("LeftWall", -12f), ("Gate", 12f), ("EndWall", end) } : new[] { ("LeftWall", -12f), ("RightWall", end) })
            {
                Set(Go(name, blocks).AddComponent<Block>(), ("_groupId", -1)).transform.position = new Vector3(x, 1, 0);
            }
            Transform borders = Go("CameraBorders").transform;
            // The camera stops short of the walls, so that the view stays inside them.
            Go("CameraLeft", borders).AddComponent<CameraBorder>().transform.position = new Vector3(-6, 0, 0);
            Go("CameraRight", borders).AddComponent<CameraBorder>().transform.position = new Vector3(end - 6, 0, 0);
            Set(Go("GlobalVariables").AddComponent<VariablesStorage>(), ("global", true));
            Transform triggers = Go("Triggers").transform;
            // The Start point's object becomes the tutorial hint's anchor. The trees arrive in
            // order Main, Defeat, then TimeLimit for quests, and each becomes a trigger object of
            // that name.
            foreach (var (name, tree) in LevelTrees.For(level, content, points.Find("Start").gameObject))
            {
                GameObject trigger = Go(name, triggers);
                // Only Main gets a local storage. Its Wave variable starts at 0, and the script's
                // Wave steps set it to 1 and then 2.
                if (name == "Main")
                {
                    // The main script's own variable: the wave its counter shows.
                    trigger.AddComponent<VariablesStorage>().Add(IntegerVar.CreateVariable("Wave", 0));
                }
                Set(trigger.AddComponent<Trigger>(), ("treeData", tree));
            }
            FillNew();
        }

        internal static void LevelGraphics()
        {
            GameObject music = Go("BackgroundMusic");
            music.tag = "BackgroundMusic";
            music.AddComponent<AudioSource>().clip = Silence;
            foreach (var (name, parallax) in new[] { ("Sky", 0.9f), ("Hills", 0.5f), ("Ground", 0f) })
            {
                // The parallax factors are 0.9 for Sky, 0.5 for Hills and 0 for Ground.
                Set(Go(name).AddComponent<ParallaxLayer>(), ("_parallaxX", parallax));
            }
            FillNew();
        }
    }
}
