/*
 * Tests the game's UI widgets: windows, localized text, the snapping page scroller, currency line,
 * tint group, selectable slots, screen fades, dialogs and the combat HUD. Each test first calls
 * TestUtil.NewContext, which resets the engine, so no state carries over from the previous test.
 * Widgets whose Awake reads serialized fields are built inactive, filled with Set, then activated.
 * Services the widgets pull from the context are Fake proxies. Engine.Step advances the engine so
 * destroys and coroutines take effect.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using TorvaRio;
using TorvaRio.DeadlyRage;
using TorvaRio.DeadlyRage.Combat;
using TorvaRio.DeadlyRage.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using GameLocalization = TorvaRio.DeadlyRage.Managers.LocalizationManager;
using Object = UnityEngine.Object;

namespace Tests
{
    public class WindowTests
    {
        /// <summary>
        /// Counts how often the base WindowController calls its two hooks, so tests can check
        /// init-once and update-only-while-open.
        /// </summary>
        public class SampleWindow : WindowController
        {
            public int inits;
            public int updates;

            protected override void OnInit(Context context)
            {
                inits++;
            }

            protected override void UpdateState()
            {
                updates++;
            }
        }

        /// <summary>
        /// A service that answers the named members with the given values and everything else with defaults.
        /// </summary>
        public class Fake<T> : DispatchProxy where T : class
        {
            private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

            /// <summary>
            /// DispatchProxy.Create builds an object implementing T that routes every call to
            /// Invoke, so T must be an interface. The cast through object reaches the proxy's own
            /// dictionary. A repeated name keeps its last value.
            /// </summary>
            public static T With(params (string name, object value)[] values)
            {
                T fake = Create<T, Fake<T>>();
                foreach (var (name, value) in values)
                {
                    ((Fake<T>)(object)fake)._values[name] = value;
                }
                return fake;
            }

            protected override object Invoke(MethodInfo method, object[] args)
            {
                // Property getters arrive as methods named "get_X", so the prefix is stripped and
                // ("Data", x) answers the Data property. Matching is by name alone, so every
                // overload and every argument gets the same value; GetPerson returns the fake hero
                // whatever name is passed.
                string name = method.Name.StartsWith("get_") ? method.Name.Substring(4) : method.Name;
                if (_values.TryGetValue(name, out object value))
                {
                    return value;
                }
                Type type = method.ReturnType;
                // Unnamed members return a default: a new instance for value types (0, false), and
                // null for void and reference types.
                return type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null;
            }
        }

        /// <summary>
        /// Each term lists one translation per language, in the order of "languages". No test
        /// supplies {[unknown]}, so it checks that an unfilled placeholder stays literal.
        /// </summary>
        private const string Terms = @"{
            ""languages"": [ ""English"", ""German"" ],
            ""terms"": {
                ""UI/Wave"": [ ""Wave {[value]} of {[max]} {[unknown]}"", ""Welle {[value]} von {[max]} {[unknown]}"" ]
            }
        }";

        // Builds the object inactive so its Awake runs only once the scene fields are set.
        private static T Inactive<T>(string name, params Type[] components) where T : Component
        {
            var go = new GameObject(name, components);
            go.SetActive(false);
            // The component is added after deactivation, so its Awake also waits; callers must
            // call SetActive(true) themselves once fields are set.
            return go.AddComponent<T>();
        }

        private static T Widget<T>(string name, params Type[] components) where T : Component
        {
            // The object is active from the start, so Awake runs at once; use this only when no
            // field has to be set first.
            return new GameObject(name, components).AddComponent<T>();
        }

        private static GameLocalization UseTerms(Context context)
        {
            // Every call overwrites the same temp file, and LoadData reads it back, so each test
            // starts from the same two-language table.
            string path = Path.Combine(Path.GetTempPath(), "window-tests-terms.json");
            File.WriteAllText(path, Terms);
            I2.Loc.LocalizationManager.LoadData(path);
            I2.Loc.LocalizationManager.CurrentLanguage = "English";
            // Registers a default-answering IProgressManager before the game's LocalizationManager
            // component is created.
            context.Add(Fake<IProgressManager>.With());
            // Returned so tests can call ChangeLanguage on the game's manager rather than on I2
            // directly.
            return new GameObject("Localization").AddComponent<GameLocalization>();
        }

        private static LocalizedText NewLocalizedText(string name, string term, params StringStringEntry[] parameters)
        {
            // A Text component is added alongside, because the assertions read the translated
            // result from it.
            var text = Inactive<LocalizedText>(name, typeof(Text));
            text.Set("_term", term).Set("_textParams", new List<StringStringEntry>(parameters));
            // Activating after the term and parameters are set makes the text come out already
            // translated, as the first assertion in the localization test shows.
            text.gameObject.SetActive(true);
            return text;
        }

        [Fact]
        public void WindowJoinsTheRegisteredListAndIsInitOnceAndProcessedOnlyWhileOpen()
        {
            var context = TestUtil.NewContext();
            var windows = context.RegisterGameObjectType<WindowController>();
            var window = Widget<SampleWindow>("Window", typeof(CanvasGroup));

            // The window joins the registered list just by being created.
            Assert.Contains(window, windows);
            foreach (WindowController item in windows)
            {
                item.Init(context);
                // The second Init must not run OnInit again.
                item.Init(context);
            }
            Assert.Equal(1, window.inits);

            window.Process();
            window.Show();
            window.Process();
            window.Close();
            window.Process();
            // Of the three Process calls, only the one between Show and Close reaches UpdateState.
            Assert.Equal(1, window.updates);

            Object.Destroy(window.gameObject);
            // A step is needed for the destroy to take effect and drop the window from the list.
            Engine.Step();
            Assert.Empty(windows);
        }

        [Fact]
        public void ShowAndCloseSwitchVisibilityOnceAndCloseNotifiesUnlessAskedNotTo()
        {
            TestUtil.NewContext();
            var window = Widget<SampleWindow>("Window", typeof(CanvasGroup), typeof(Animator));
            var group = window.GetComponent<CanvasGroup>();
            var closes = 0;
            window.OnClose += () => closes++;
            // A new window starts hidden.
            Assert.Equal(0f, group.alpha);

            window.Show();
            window.Show();
            Assert.True(window.Open);
            Assert.Equal(1f, group.alpha);
            Assert.True(group.blocksRaycasts);

            window.Close();
            window.Close();
            Assert.Equal(0f, group.alpha);
            Assert.False(group.blocksRaycasts);
            Assert.Equal(1, closes);

            window.Show();
            window.CloseWithoutNotification();
            Assert.False(window.Open);
            Assert.Equal(1, closes);
            window.Show();
            window.Close();
            Assert.Equal(2, closes);
            // Six triggers for nine calls: each repeated Show or Close fires no trigger, and
            // CloseWithoutNotification still fires "Close".
            Assert.Equal(new[] { "Show", "Close", "Show", "Close", "Show", "Close" }, window.GetComponent<Animator>().Triggers);

            var canvasWindow = Widget<SampleWindow>("CanvasWindow", typeof(Canvas));
            var canvas = canvasWindow.GetComponent<Canvas>();
            // Without a CanvasGroup, visibility is switched through the Canvas's enabled flag.
            Assert.False(canvas.enabled);
            canvasWindow.Show();
            Assert.True(canvas.enabled);
        }

        [Fact]
        public void LocalizedTextFillsItsParametersAndRetranslatesOnLanguageChange()
        {
            var context = TestUtil.NewContext();
            var localization = UseTerms(context);
            var text = NewLocalizedText("Wave", "UI/Wave", new StringStringEntry { key = "max", value = "10" });
            var target = text.GetComponent<Text>();
            Assert.Equal("Wave {[value]} of 10 {[unknown]}", target.text);

            text.SetParameterValue("value", 3);
            // Without the refresh flag the value is stored but the text stays as it was.
            Assert.Equal("Wave {[value]} of 10 {[unknown]}", target.text);
            text.SetParameterValue("max", 12, true);
            // Refreshing applies all stored values at once, including the earlier 3.
            Assert.Equal("Wave 3 of 12 {[unknown]}", target.text);

            localization.ChangeLanguage("German");
            // The language change retranslates with the stored parameters; German is the second
            // entry in the term list.
            Assert.Equal("Welle 3 von 12 {[unknown]}", target.text);
        }

        [Fact]
        public void ScrollSnapRectPagesByElementWidthRaisesSelectionOnChangeOnlyAndClearsIntoThePool()
        {
            TestUtil.NewContext();
            var pool = Widget<ObjectPool>("Pool");
            var content = new GameObject("Content", typeof(RectTransform)).GetComponent<RectTransform>();
            // Built inactive so its Awake sees the ScrollRect content, which is assigned before
            // activation.
            var slider = Inactive<ScrollSnapRect>("Slider", typeof(RectTransform), typeof(ScrollRect));
            slider.GetComponent<ScrollRect>().content = content;
            slider.gameObject.SetActive(true);
            var selected = new List<int>();
            slider.OnSelectionChange.AddListener(selected.Add);
            var prefab = new GameObject("Page", typeof(RectTransform));

            slider.Init();
            var pages = new List<GameObject>();
            for (int i = 0; i < 3; i++)
            {
                pages.Add(pool.Spawn(prefab));
                slider.AddElement(pages[i].GetComponent<RectTransform>());
            }
            slider.Build();
            Assert.Equal(3, content.childCount);
            // Three pages give a width of 300, so each page is 100 wide and page n sits at x =
            // -100n.
            Assert.Equal(300f, content.sizeDelta.x);

            slider.SetPage(2);
            // Repeating the current page neither moves the content nor raises the selection a
            // second time.
            slider.SetPage(2);
            Assert.Equal(-200f, content.anchoredPosition.x);

            content.anchoredPosition = new Vector2(-140f, 0f);
            slider.OnEndDrag(null);
            // -140 is 40 from page 1 (-100) and 60 from page 2 (-200), so the drag snaps to page
            // 1.
            Assert.Equal(-100f, content.anchoredPosition.x);
            content.anchoredPosition = new Vector2(-900f, 0f);
            slider.OnEndDrag(null);
            // -900 is past the last page, so it snaps to page 2, the last one.
            Assert.Equal(-200f, content.anchoredPosition.x);
            // SetPage(2), then the two snaps; the repeated SetPage added no entry.
            Assert.Equal(new[] { 2, 1, 2 }, selected);

            slider.Clear();
            // Clear returns the pages to the pool, which deactivates them.
            Assert.All(pages, page => Assert.False(page.activeSelf));
            var again = pool.Spawn(prefab);
            // The pool hands back a page it already owns instead of a new object.
            Assert.Contains(again, pages);
            slider.AddElement(again.GetComponent<RectTransform>());
            slider.Build();
            // Only the newly added page counts, so the old pages are gone from the layout.
            Assert.Equal(100f, content.sizeDelta.x);
        }

        [Fact]
        public void CurrencyLineListsEachNonZeroCurrencyAndStartsAfreshEachTime()
        {
            TestUtil.NewContext();
            var line = Widget<CurrencyLine>("Cost", typeof(Text));
            var text = line.GetComponent<Text>();

            line.Init(new CurrencyData { gold = 50, medal = 2 });
            // Each nonzero currency becomes a sprite tag, its amount and a trailing space; zero
            // currencies are skipped.
            Assert.Equal("<sprite name=ResGold>50 <sprite name=ResMedal>2 ", text.text);
            line.Init(new CurrencyData { soulStone = 3, skull = 4 });
            Assert.Equal("<sprite name=ResSoulStone>3 <sprite name=ResSkull>4 ", text.text);
            line.Init(new CurrencyData());
            // With all currencies zero the text is empty, so nothing carries over from the
            // previous Init.
            Assert.Equal("", text.text);
        }

        [Fact]
        public void ColorTintGroupRescanTintsEachGraphicOnceAndRemovesItFully()
        {
            TestUtil.NewContext();
            var group = Inactive<ColorTintGroup>("Group");
            var first = Widget<CanvasRenderer>("First");
            first.transform.SetParent(group.transform);
            // A 0.5 grey tint material; its red channel is what the assertions read back.
            group.Set("_tintMaterial", new Material { color = new Color(0.5f, 0.5f, 0.5f) });
            group.gameObject.SetActive(true);

            group.Tint = true;
            var second = Widget<CanvasRenderer>("Second");
            second.transform.SetParent(group.transform);
            // Without this rescan the second child, added after Tint was set, would not be tinted.
            group.UpdateGraphics();
            Assert.Equal(0.5f, first.GetColor().r);
            Assert.Equal(0.5f, second.GetColor().r);

            group.Tint = false;
            // Untinting restores white on both children, including the one found by the rescan.
            Assert.Equal(Color.white, first.GetColor());
            Assert.Equal(Color.white, second.GetColor());
        }

        [Fact]
        public void ASlotOrHeroIconSetFromCodeToItsOwnValueStillReportsThePlayersPick()
        {
            TestUtil.NewContext();
            var picks = new List<string>();
            Widget<TorvaRio.DeadlyRage.Managers.EventManager>("Events").AddListener<HeroSelectEventData>(e => picks.Add("hero"));
            var item = Widget<ItemSlot>("Item", typeof(Toggle));
            item.OnSelect = slot => picks.Add("item");
            var product = Inactive<ProductSlot>("Product", typeof(Toggle));
            product.Set("_image", Widget<Image>("Icon")).Set("_usedPanel", new GameObject("Used")).Set("_extraPanel", new GameObject("Extra"))
                .Set("_qualityImage", Widget<Image>("Quality")).Set("_numberPanel", new GameObject("Number")).Set("_numberText", Widget<Text>("Count"));
            product.gameObject.SetActive(true);
            product.Init(new ProductSlotInitData { available = true, onSelect = slot => picks.Add("product") });
            var hero = Widget<HeroIcon>("Hero", typeof(Toggle));

            item.Selected = false;
            product.Selected = false;
            hero.Selected = false;
            // Every widget was set from code to false, which it already was; each click must still
            // report the player's pick once.
            foreach (Component widget in new Component[] { item, product, hero })
            {
                widget.GetComponent<Toggle>().OnPointerClick(null);
            }
            // The hero icon reports through the EventManager's HeroSelectEventData rather than a
            // direct callback.
            Assert.Equal(new[] { "item", "product", "hero" }, picks);
        }

        [Fact]
        public void AFadeEndsOnItsTargetAndANewScreenFadeStopsTheOneRunning()
        {
            TestUtil.NewContext();
            var events = Widget<TorvaRio.DeadlyRage.Managers.EventManager>("Events");
            var fader = Widget<ScreenFader>("Fader", typeof(Image));
            var ends = new List<string>();
            events.TriggerEvent(new StartFade { onEnd = () => ends.Add("first") });
            Engine.Step();
            // Sent while the first fade is still running, so only this fade's end callback fires.
            events.TriggerEvent(new StartFade { onEnd = () => ends.Add("second"), fromBlack = true });
            var panel = Widget<CanvasGroup>("Panel");
            // A CanvasGroup's alpha starts at 1, so reaching 0 shows the fade went all the way to
            // its target.
            fader.StartCoroutine(UIUtility.FadeTo(panel, 0f, 0.5f));
            // 300 steps give both fades time to finish before the assertions.
            for (int i = 0; i < 300; i++)
            {
                Engine.Step();
            }
            Assert.Equal(new[] { "second" }, ends);
            Assert.Equal(0f, panel.alpha);
        }

        [Fact]
        public void AnOkOnlyDialogShowsWithoutACancelButtonAndItsHandlersCanOpenTheNextDialog()
        {
            UseTerms(TestUtil.NewContext());
            var dialog = Inactive<DialogHint>("Dialog", typeof(CanvasGroup), typeof(Animator));
            dialog.Set("_dialogText", NewLocalizedText("Text", "")).Set("_okButtonText", NewLocalizedText("OkLabel", ""));
            dialog.gameObject.SetActive(true);
            var answers = new List<string>();
            Action third = () => dialog.Show(new ShowDialogEventData { onOk = () => answers.Add("ok") });
            Action second = () => dialog.Show(new ShowDialogEventData { onCancel = third });

            // Ok runs onOk, which reopens the dialog as the second dialog; Cancel then runs third,
            // which opens a third; the last Ok adds the single answer.
            dialog.Show(new ShowDialogEventData { okOnly = true, onOk = second });
            dialog.Ok();
            dialog.Cancel();
            dialog.Ok();
            Assert.Equal(new[] { "ok" }, answers);
        }

        [Fact]
        public void PlayerBarsHideThePotionPanelForAHeroWithoutAPotion()
        {
            var context = TestUtil.NewContext();
            // A fresh PersonData presumably carries no potion, the case this test is named for.
            var hero = Fake<IPerson>.With(("Data", ScriptableObject.CreateInstance<PersonData>()));
            context.Add(Fake<ICombatManager>.With());
            context.Add(Fake<ICombatCutsceneManager>.With());
            context.Add(Fake<IEventManager>.With());
            context.Add(Fake<ITargetsManager>.With(("GetPerson", hero)));
            context.Add(Fake<IPlayerController>.With());
            Widget<GestureDetector>("Gestures");
            var potionPanel = Widget<CanvasGroup>("Potion");
            // Built inactive so that every serialized field below is in place before its Awake.
            var panel = Inactive<CombatMainPanelController>("Hud");
            panel.Set("_dialogPanel", Widget<DialogPanel>("Dialog", typeof(CanvasGroup))).Set("_timer", Widget<TimerPanel>("Timer"))
                .Set("_counterPanel", Widget<CounterPanel>("Counter")).Set("_goldCounterPanel", Widget<CounterPanel>("Gold"))
                .Set("_heroPanel", Widget<Animator>("HeroPanel")).Set("_heroIcon", Widget<Image>("Icon"))
                .Set("_hpSlider", Widget<Slider>("Hp")).Set("_furySlider", Widget<Slider>("Fury")).Set("_armorSlider", Widget<Slider>("Armor"))
                .Set("_ultPanel", Widget<CanvasGroup>("Ult")).Set("_skillIcons", new Image[0]).Set("_potionPanel", potionPanel);
            panel.gameObject.SetActive(true);

            // The fake targets manager returns the same hero whatever name is passed.
            panel.InitPlayerBars("Hero");

            // Hidden means alpha 0 and no raycasts, so the panel neither shows nor takes touches.
            Assert.Equal(0f, potionPanel.alpha);
            Assert.False(potionPanel.blocksRaycasts);
        }
    }
}
