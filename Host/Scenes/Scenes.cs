// The scenes a Unity project would hold, built in code: the persistent first scene with the managers, the loading scene,
// the location and cut-scene backgrounds the levels name and the main menu (MainMenuScene.cs); the fight's scenes are in Combat/.
using System.Collections.Generic;
using System.Linq;
using TorvaRio;
using TorvaRio.BehaviourTree;
using TorvaRio.DeadlyRage;
using TorvaRio.DeadlyRage.Combat.Managers;
using TorvaRio.DeadlyRage.Managers;
using TorvaRio.DeadlyRage.UI;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static Host.Kit;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// The name Register binds to the Persistent builder, kept as a constant so other code can
        /// refer to the first scene by it.
        /// </summary>
        public const string First = "Persistent";

        /// <summary>
        /// Set by Register and read by the builders only when a scene is built later, so Register
        /// has to run before any of these scenes is loaded.
        /// </summary>
        private static GameContent C;

        public static void Register(GameContent content)
        {
            C = content;
            SceneManager.RegisterBuilder(First, Persistent);
            SceneManager.RegisterBuilder("LoadingScene", Loading);
            SceneManager.RegisterBuilder("MainMenu", MainMenu);
            // Each level can name a start and an end cut-scene. Null or empty names are filtered
            // out, so a level with neither adds no builder, and each remaining name gets a
            // Background builder registered under that same name.
            foreach (LevelData level in C.Levels.Levels)
            {
                foreach (string cutScene in new[] { level.cutsceneName, level.endCutsceneName }.Where(n => !string.IsNullOrEmpty(n)))
                {
                    // The lambda captures the foreach variable, which C# creates anew on each
                    // iteration, so every builder keeps its own scene name.
                    SceneManager.RegisterBuilder(cutScene, () => Background(cutScene));
                }
            }
        }

        // Awake order as the code needs it: the context, the game manager (it registers the manager list), the platform
        // (StartUpManager) and the progress before the managers that fetch them in Awake. Init order: the combat manager
        // readies the targets that the controller and the HUD look up in Init.
        private static void Persistent()
        {
            Go("Context").AddComponent<Context>();
            var orders = new List<ScriptOrder>
            {
                new ScriptOrder { scriptType = nameof(ProgressManager), order = -100 },
                new ScriptOrder { scriptType = nameof(StartUpManager), order = 100 },
                new ScriptOrder { scriptType = nameof(MainMenuManager), order = 1 },
                new ScriptOrder { scriptType = nameof(MainMenuUI), order = 2 },
                new ScriptOrder { scriptType = nameof(CombatManager), order = -50 },
            };
            // GameManager receives the data storage and the script order list built just above.
            Set(Go("GameManager").AddComponent<GameManager>(), ("_dataStorage", C.Data), ("_scriptOrders", orders));
            Go("EventManager").AddComponent<EventManager>();
            Go("StartUpManager").AddComponent<StartUpManager>();
            Set(Go("ProgressManager").AddComponent<ProgressManager>(), ("_userData", C.User), ("_levelDataStorage", C.Levels));
            Set(Go("MarketManager").AddComponent<MarketManager>(), ("_marketData", C.Market), ("_traderRefreshCoolDown", 30f));
            Set(Go("LevelManager").AddComponent<LevelManager>(), ("_levelDataStorage", C.Levels));
            GameObject audio = Go("AudioManager");
            // The music volume curve is 1 at time 0, falls to 0 at 0.5 and is back at 1 at time 1.
            // The Music and Sound sources are created as children of the AudioManager object.
            Set(audio.AddComponent<AudioManager>(), ("audioMixer", new AudioMixer { name = "Mixer" }), ("soundEffectsMixerGroup", new AudioMixerGroup { name = "Sfx" }),
                ("changeMusicVolum", new AnimationCurve(new Keyframe(0, 1), new Keyframe(0.5f, 0), new Keyframe(1, 1))),
                ("musicAudioSource", Add<AudioSource>(audio.transform, "Music")), ("soundAudioSource", Add<AudioSource>(audio.transform, "Sound")));
            Set(Go("LocalizationManager").AddComponent<LocalizationManager>(), ("_languages", new[]
            {
                new LanguageData { id = "English", name = "English" }, new LanguageData { id = "German", name = "Deutsch" }
            }));
            Set(Go("AdsManager").AddComponent<AdsManager>(), ("_enable", true), ("_androidGameId", "3051234"), ("_iosGameId", "3051235"));
            Go("LeaderboardManager").AddComponent<LeaderboardManager>();
            Go("AnalyticsManager").AddComponent<AnalyticsManager>();
            Go("CrashManager").AddComponent<CrashManager>();
            // The object whose Update runs the queued PlayerInput.Pending action is created
            // together with the managers.
            Go("PlayerInput").AddComponent<PlayerInput>();
            FillNew();
        }

        /// <summary>
        /// The loading scene uses this. Tagging the camera MainCamera lets Camera.main find it, and
        /// the EventSystem is what lets the UI buttons receive clicks.
        /// </summary>
        private static void CameraAndEvents()
        {
            GameObject camera = Go("Camera");
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            camera.AddComponent<AudioListener>();
            Go("EventSystem").AddComponent<EventSystem>();
        }

        private static void Loading()
        {
            CameraAndEvents();
            Go("GestureDetector").AddComponent<GestureDetector>();
            // With a null parent the fader sits at the root of the scene and not under the canvas.
            Add<ScreenFader>(null, "ScreenFader");
            GameObject canvas = Go("LoadingCanvas");
            var loading = canvas.AddComponent<LoadingScene>();
            GameObject help = Go("HelpPanel", canvas.transform);
            GameObject carouselView = Go("CarouselView", canvas.transform);
            // The button starts inactive and calls loading.EndLoading when clicked. It is made
            // before the Set call so that its game object can be passed in as _tapToEndButton.
            Button tapToEnd = Btn(canvas.transform, "TapToEnd", loading.EndLoading, "UI/Loading/TapToEnd", active: false);
            // _sceneName repeats the name under which Register bound this builder.
            Set(loading, ("_sceneName", "LoadingScene"), ("_slider", Add<Slider>(canvas.transform, "Progress")), ("_helpPanel", help),
                ("_helpText", Label(help.transform, "HelpText", "")), ("_tapToSkipText", Set(Add<LocalizedText>(canvas.transform, "TapToSkip", false), ("_term", "UI/Loading/TapToSkip"))),
                ("_tapToEndButton", tapToEnd.gameObject),
                ("_textCarousel", Add<TextCarousel>(carouselView.transform, "Carousel")), ("_skipTextDuration", 2f));
            FillNew();
        }

        // A location or cut-scene background: its animator plays "CutScene" while loading a level, "Background" in the menu.
        private static void Background(string name)
        {
            GameObject go = Go(name);
            // The animator is on the same object as the manager. The text key is built from the
            // scene name, so a scene named Intro reads the term "CutScene/Intro/Text".
            Set(go.AddComponent<CutSceneManager>(), ("_animator", go.AddComponent<Animator>()), ("_backgroundMusic", Silence),
                ("_textKey", "CutScene/" + name + "/Text"), ("_textCarouselPosition", new Vector2(0, -100)));
            FillNew();
        }
    }
}
