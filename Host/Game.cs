// The Unity player's part: loads the first scene, steps frames at a fixed step (paced to the wall clock while RealTime is
// on, since the game's timers read the clock) and runs typed commands, telling what happened: the game's log, scenes
// loaded and unloaded, windows shown and closed.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Threading;
using Firebase.Database;
using TorvaRio;
using TorvaRio.DeadlyRage;
using TorvaRio.DeadlyRage.Managers;
using TorvaRio.DeadlyRage.UI;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Host
{
    /// <summary>
    /// Runs the game headless, one command at a time. Boot, Quit and Execute each go through
    /// Capture, which redirects the console, runs the action, then compares scene names and
    /// on-screen panels from before and after to report what changed. Every frame passes through
    /// Step, and a call or tap is injected through PlayerInput inside a frame. Content is set in
    /// Boot, so commands that convert arguments to assets or levels need Boot to have run first.
    /// Screen and Panels walk the scene hierarchy and use Hidden and Shown, so only visible objects
    /// are described.
    /// </summary>
    public class Game
    {
        /// <summary>
        /// Static because the sceneLoaded handler is attached once, in the static constructor.
        /// Capture clears it at the start of each command, so it holds only the scenes loaded
        /// during that command. That lets a scene both loaded and unloaded within one command still
        /// be reported as unloaded.
        /// </summary>
        private static readonly List<string> Loaded = new List<string>();
        /// <summary>
        /// _frameDue is the clock time by which the frames run so far should have finished. Capture
        /// resets both, so pacing starts afresh for every command.
        /// </summary>
        private readonly Stopwatch _clock = Stopwatch.StartNew();
        private double _frameDue;

        static Game()
        {
            // Writes to Console.Out as it is at load time. During a command that is Capture's
            // writer, so the line joins that command's output.
            SceneManager.sceneLoaded += (scene, mode) =>
            {
                Loaded.Add(scene.name);
                Console.Out.WriteLine("[scene] " + scene.name + " loaded");
            };
        }

        /// <summary>
        /// Null until Boot has run.
        /// </summary>
        public GameContent Content { get; private set; }

        // Frames take their own length of wall-clock time; off, they run as fast as they can.
        public bool RealTime { get; set; } = true;

        // Frames run after each command so the game reacts.
        private const int ReactFrames = 5;

        private static string TermsPath => Path.Combine(AppContext.BaseDirectory, "Content", "terms.json");

        public string Boot()
        {
            Engine.Reset();
            return Capture(() =>
            {
                // Content must exist before the scene registries and PutCurrentSurvival use it,
                // since the latter reads Content.Levels.
                I2.Loc.LocalizationManager.LoadData(TermsPath);
                Content = new GameContent();
                Scenes.Register(Content);
                CombatScenes.Register(Content);
                PutCurrentSurvival();
                // Loaded within a frame, as Unity loads its first scene, so loads the scene asks for follow on later frames.
                SceneManager.LoadSceneAsync(Scenes.First, LoadSceneMode.Single);
                // Steps at most 5000 frames, until MainMenu is loaded and LoadingScene is not. If
                // the cap is reached, Boot simply goes on, without reporting an error.
                for (int i = 0; i < 5000 && !(SceneManager.GetSceneByName("MainMenu").isLoaded && !SceneManager.GetSceneByName("LoadingScene").isLoaded); i++)
                {
                    Step();
                }
                React();
            });
        }

        // Ends the game as a player closing it does (OnApplicationPause, OnApplicationQuit).
        public string Quit() => Capture(Engine.Quit);

        public string Execute(string line)
        {
            string[] words = Split(line);
            // A blank line or a # comment returns an empty string without Capture, so no frames
            // run and nothing is reported.
            if (words.Length == 0 || words[0].StartsWith("#"))
            {
                return string.Empty;
            }
            return Capture(() =>
            {
                // A missing argument throws, and Capture turns that into an "error:" line.
                string Arg(int i) => i < words.Length ? words[i] : throw new ArgumentException("usage: " + words[0] + " needs more arguments");
                switch (words[0].ToLowerInvariant())
                {
                    case "wait":
                        // Runs as many frames as cover the given seconds, with no React after.
                        Run(Number(Arg(1)));
                        break;
                    case "call":
                        InFrame(() => Call(Arg(1), words.Skip(2).ToArray()));
                        React();
                        break;
                    case "tap":
                        InFrame(() => Tap(Arg(1)));
                        React();
                        break;
                    case "key":
                        // Enum.Parse ignores case and throws on an unknown key name. The key is
                        // held for the given seconds but at least one frame, so "key Space" alone
                        // still lasts one frame.
                        var key = (KeyCode)Enum.Parse(typeof(KeyCode), Arg(1), true);
                        Input.SetKey(key, true);
                        Run(Math.Max(words.Length > 2 ? Number(words[2]) : 0f, Engine.FrameSeconds));
                        Input.SetKey(key, false);
                        React();
                        break;
                    case "swipe":
                        Vector2 delta = Arg(1).ToLowerInvariant() switch
                        {
                            "left" => Vector2.left, "right" => Vector2.right, "up" => Vector2.up, "down" => Vector2.down,
                            _ => throw new ArgumentException("swipe Left|Right|Up|Down")
                        };
                        // The swipe length is a quarter of the screen height. For example, a
                        // 1080-pixel-high screen gives a 270-pixel move.
                        Finger(delta * (0.25f * UnityEngine.Screen.height));
                        break;
                    case "touch":
                        // A zero delta makes Finger skip its move frame, giving a plain down and
                        // up.
                        Finger(Vector2.zero);
                        break;
                    case "screen":
                        Console.Out.Write(Screen());
                        break;
                    default:
                        throw new ArgumentException("unknown command " + words[0] + " (wait, call, tap, key, swipe, touch, screen)");
                }
            });
        }

        /// <summary>
        /// Pacing adds each frame's length to _frameDue and sleeps off any lead over the clock. If
        /// the loop falls more than 0.1 s behind, the due time jumps to now, so the frames that
        /// follow are not rushed to catch up.
        /// </summary>
        private void Step()
        {
            Engine.Step();
            if (RealTime)
            {
                _frameDue += Engine.FrameSeconds;
                double ahead = _frameDue - _clock.Elapsed.TotalSeconds;
                if (ahead > 0) Thread.Sleep(TimeSpan.FromSeconds(ahead));
                else if (ahead < -0.1) _frameDue = _clock.Elapsed.TotalSeconds;
            }
        }

        private void Run(float seconds)
        {
            // The -1e-4 stops float error from adding a frame. If FrameSeconds were 0.02, 0.1 s
            // would give exactly 5 frames, not 6, and zero or negative seconds give none.
            for (int i = (int)Math.Ceiling(seconds / Engine.FrameSeconds - 1e-4); i > 0; i--)
            {
                Step();
            }
        }

        // Runs the action in the next frame's Update, as a player's input is.
        private void InFrame(Action action)
        {
            // The action is handed over before the step. Its error is then read and cleared, so it
            // cannot surface in a later command. ExceptionDispatchInfo rethrows it with its own
            // stack trace.
            PlayerInput.Pending = action;
            Step();
            Exception error = PlayerInput.Error;
            PlayerInput.Error = null;
            if (error != null) ExceptionDispatchInfo.Throw(error);
        }

        private void React()
        {
            for (int i = 0; i < ReactFrames; i++)
            {
                Step();
            }
        }

        // As the service's operator would: a current survival event in the database, a new one once the last is over.
        private void PutCurrentSurvival()
        {
            // .Result blocks until the database read completes.
            DatabaseReference node = FirebaseDatabase.DefaultInstance.RootReference.Child("currentSurvival");
            string json = node.GetValueAsync().Result.GetRawJsonValue();
            SurvivalJson current = json == null ? null : JsonUtility.FromJson<SurvivalJson>(json);
            long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            // Writes a new event when there is none, when its name is not the survival level, or
            // when it has ended. An event ends once startTime plus the duration in milliseconds is
            // no later than now, for example startTime + 259,200,000 for three days.
            if (current == null || current.name != GameContent.SurvivalLevel || current.startTime + Content.Levels.SurvivalLevelDuration * 1000L <= now)
            {
                // The id is one more than the last event's, or 1 when there was none. The write is
                // not awaited.
                node.SetRawJsonValueAsync(JsonUtility.ToJson(new SurvivalJson { name = GameContent.SurvivalLevel, id = (current?.id ?? 0) + 1, startTime = now }));
            }
        }

        private string Capture(Action action)
        {
            TextWriter output = Console.Out, error = Console.Error;
            var writer = new StringWriter();
            Console.SetOut(writer);
            Console.SetError(writer);
            // Snapshots taken before the action, for the before/after comparison below.
            string[] panelsBefore = Panels();
            var scenesBefore = SceneNames();
            Loaded.Clear();
            _clock.Restart();
            _frameDue = 0;
            try
            {
                action();
            }
            catch (Exception e)
            {
                // method.Invoke wraps a called method's exception in TargetInvocationException.
                // Unwrapping shows the game's own exception type and message.
                e = (e as TargetInvocationException)?.InnerException ?? e;
                writer.WriteLine("error: " + e.GetType().Name + ": " + e.Message);
            }
            finally
            {
                // Restored in finally, so the console returns even after an error. The report
                // lines below go to the writer directly.
                Console.SetOut(output);
                Console.SetError(error);
            }
            string[] scenesAfter = SceneNames();
            // A scene counts as unloaded if it was present before or loaded during the action and
            // is missing afterwards. "Untitled" is never reported.
            foreach (string scene in scenesBefore.Concat(Loaded).Distinct().Except(scenesAfter).Where(s => s != "Untitled"))
            {
                writer.WriteLine("[scene] " + scene + " unloaded");
            }
            string[] panelsAfter = Panels();
            // Compared by name with set semantics, so two panels sharing a name count as one.
            foreach (string panel in panelsBefore.Except(panelsAfter)) writer.WriteLine("[hidden] " + panel);
            foreach (string panel in panelsAfter.Except(panelsBefore)) writer.WriteLine("[shown] " + panel);
            return writer.ToString();
        }

        private static string[] SceneNames()
        {
            return Enumerable.Range(0, SceneManager.sceneCount).Select(i => SceneManager.GetSceneAt(i).name).ToArray();
        }

        // The windows, hints and dialogs on screen.
        public static string[] Panels()
        {
            // A panel is listed only when its object and every parent are visible by Hidden's
            // rules.
            return Object.FindObjectsOfType<MonoBehaviour>().Where(b => (b is WindowController || b is Hint || b is DialogHint) && Shown(b.gameObject))
                .Select(b => b.name).ToArray();
        }

        private static bool Hidden(GameObject go)
        {
            var canvas = go.GetComponent<Canvas>();
            var group = go.GetComponent<CanvasGroup>();
            // An object is hidden when it is itself inactive, when its Canvas is disabled, or when
            // its CanvasGroup is fully transparent and also lets raycasts through. A transparent
            // group that still blocks raycasts counts as visible.
            return !go.activeSelf || canvas != null && !canvas.enabled || group != null && group.alpha == 0 && !group.blocksRaycasts;
        }

        private static bool Shown(GameObject go)
        {
            // Walks up to the root, so one hidden ancestor hides the whole subtree.
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                if (Hidden(t.gameObject)) return false;
            }
            return true;
        }

        /// <summary>
        /// Invariant culture, so "0.5" parses the same under any locale. Bad text throws a
        /// FormatException, which Capture reports.
        /// </summary>
        private static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

        /// <summary>
        /// Splits on whitespace outside quotes and drops the quote marks. For example, tap "Play
        /// Button" gives ["tap", "Play Button"]. Setting any on a quote keeps "" as an empty word,
        /// and an unclosed quote runs to the end of the line.
        /// </summary>
        private static string[] Split(string line)
        {
            var words = new List<string>();
            var word = new StringBuilder();
            bool quoted = false, any = false;
            foreach (char c in line.Trim())
            {
                if (c == '"') { quoted = !quoted; any = true; }
                else if (char.IsWhiteSpace(c) && !quoted) { if (any) words.Add(word.ToString()); word.Clear(); any = false; }
                else { word.Append(c); any = true; }
            }
            if (any) words.Add(word.ToString());
            return words.ToArray();
        }

        // The active component of that type, one on screen first.
        private static Component Active(Type type)
        {
            // FindObjectsOfType returns only active objects. Among them, one on screen is
            // preferred, else the first found.
            Component[] all = Object.FindObjectsOfType<Component>().Where(type.IsInstanceOfType).ToArray();
            return all.FirstOrDefault(c => Shown(c.gameObject)) ?? all.FirstOrDefault();
        }

        private void Call(string target, string[] args)
        {
            // Splits at the last dot, and a dot at position 0 or no dot is rejected. The type is
            // matched by simple name in the game's assembly, then in Unity's, and must be a
            // Component.
            int dot = target.LastIndexOf('.');
            string typeName = dot > 0 ? target.Substring(0, dot) : throw new ArgumentException("call <Component>.<Method> [args]");
            string name = target.Substring(dot + 1);
            Type type = typeof(MainMenuUI).Assembly.GetTypes().Concat(typeof(GameObject).Assembly.GetTypes())
                .FirstOrDefault(t => t.Name == typeName && typeof(Component).IsAssignableFrom(t));
            // Not a type: the object of that name, e.g. "call Sound.set_value 40" drags the slider named Sound.
            Component component = type != null ? Active(type) : Named(typeName).SelectMany(go => go.GetComponents<Component>())
                .FirstOrDefault(c => c.GetType().GetMethod(name) != null);
            if (component == null) throw new InvalidOperationException("no active " + typeName + " with " + name);
            // Overloads are tried in the order reflection returns them. The first whose parameter
            // count fits and whose arguments all convert is invoked. Parameters not given take
            // their default values.
            foreach (MethodInfo method in component.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public).Where(m => m.Name == name))
            {
                ParameterInfo[] parameters = method.GetParameters();
                if (args.Length > parameters.Length || args.Length < parameters.Count(p => !p.IsOptional)) continue;
                var values = new object[parameters.Length];
                bool ok = true;
                for (int i = 0; i < parameters.Length; i++)
                {
                    if (i >= args.Length) values[i] = parameters[i].DefaultValue;
                    else ok &= TryConvert(args[i], parameters[i].ParameterType, out values[i]);
                }
                if (!ok) continue;
                object result = method.Invoke(component, values);
                // A Unity object result prints as its name, any other value through string
                // concatenation, and null as "null".
                if (method.ReturnType != typeof(void)) Console.Out.WriteLine("= " + (result is Object o ? o.name : result ?? "null"));
                return;
            }
            throw new ArgumentException("no " + target + " taking " + (args.Length == 0 ? "no arguments" : string.Join(" ", args)));
        }

        // Arguments as their parameter types: numbers, bools, enums, content assets (and levels) by name, scene objects by name.
        private bool TryConvert(string text, Type type, out object value)
        {
            // The order of checks matters. "null" is tested only after string, bool, number and
            // enum, so a string parameter receives the literal text "null". For a reference type,
            // "null" succeeds with a null value.
            value = null;
            var culture = CultureInfo.InvariantCulture;
            if (type == typeof(string)) value = text;
            else if (type == typeof(bool)) value = text == "on" || text == "1" ? true : text == "off" || text == "0" ? false : bool.TryParse(text, out bool b) ? b : null;
            else if (type == typeof(int)) value = int.TryParse(text, NumberStyles.Integer, culture, out int i) ? i : null;
            else if (type == typeof(float)) value = float.TryParse(text, NumberStyles.Float, culture, out float f) ? f : null;
            else if (type.IsEnum) value = Enum.TryParse(type, text, true, out object e) ? e : null;
            else if (text == "null") return !type.IsValueType;
            else if (type == typeof(Level)) value = Context.Instance.Get<IProgressManager>().GetLevelOrNull(Content.Find<LevelData>(text));
            else if (type == typeof(GameObject)) value = GameObject.Find(text);
            else if (typeof(Component).IsAssignableFrom(type)) value = GameObject.Find(text)?.GetComponent(type);
            else value = Content.Assets.FirstOrDefault(a => type.IsInstanceOfType(a) && a.name == text);
            // A null result means the conversion failed, and the caller then skips that overload.
            return value != null;
        }

        // Clicks the object of that name (or the list slot showing that item or product) as a pointer would: its click
        // handlers, else those of the nearest parent that has some.
        private static void Tap(string name)
        {
            // Takes the first match on screen and throws when every match is hidden.
            GameObject target = Named(name).FirstOrDefault(Shown) ?? throw new ArgumentException("nothing named " + name + " on screen");
            // Climbs from the target to the first object that has click handlers and calls all of
            // them with one event placed at that object's position. Handlers higher up are not
            // called.
            for (Transform t = target.transform; t != null; t = t.parent)
            {
                IPointerClickHandler[] handlers = t.GetComponents<IPointerClickHandler>();
                if (handlers.Length == 0) continue;
                var data = new PointerEventData(EventSystem.current) { position = t.position };
                foreach (IPointerClickHandler handler in handlers) handler.OnPointerClick(data);
                return;
            }
            throw new ArgumentException(name + " takes no clicks");
        }

        // Active objects of that name (or list slots showing that item or product), those on screen first.
        private static IEnumerable<GameObject> Named(string name)
        {
            // Matches names with "(Clone)" removed, or the name of the item or product a list slot
            // shows.
            GameObject[] named = Object.FindObjectsOfType<Transform>().Select(t => t.gameObject)
                .Where(go => go.name.Replace("(Clone)", "") == name || SlotName(go) == name).ToArray();
            return named.Where(Shown).Concat(named.Where(go => !Shown(go)));
        }

        private static string SlotName(GameObject go)
        {
            // Returns the slot's item name, else its product's name when the product is a Unity
            // object, else null.
            return (go.GetComponent<ItemSlot>()?.ItemData as Object ?? go.GetComponent<ProductSlot>()?.Product as Object)?.name;
        }

        // A finger down at the screen's middle, moved by delta, lifted.
        private void Finger(Vector2 delta)
        {
            // Injects began, moved (only for a non-zero delta) and ended touches, one frame each.
            // It then clears the touches, so the finger does not linger, and reacts.
            var start = new Vector2(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f);
            Input.SetTouches(new Touch { fingerId = 0, position = start, phase = TouchPhase.Began });
            Step();
            if (delta != Vector2.zero)
            {
                Input.SetTouches(new Touch { fingerId = 0, position = start + delta, phase = TouchPhase.Moved });
                Step();
            }
            Input.SetTouches(new Touch { fingerId = 0, position = start + delta, phase = TouchPhase.Ended });
            Step();
            Input.SetTouches();
            React();
        }

        // What the screen shows: each shown window, hint and dialog with its texts, counters, sliders, toggles, buttons and
        // list slots; the loading screen and cut scene; the mixer's volumes.
        public string Screen()
        {
            var text = new StringBuilder();
            text.AppendLine("scenes: " + string.Join(", ", SceneNames()));
            text.Append(CombatScenes.DescribeCombat());
            // Reads the private audioMixer field of the AudioManager. The mixer line is left out
            // when there is no AudioManager or no mixer.
            if (Object.FindObjectOfType<AudioManager>() is AudioManager audio && Kit.Get(audio, "audioMixer") is AudioMixer mixer)
            {
                mixer.GetFloat("sfxVol", out float sfx);
                mixer.GetFloat("musicVol", out float music);
                text.AppendLine(FormattableString.Invariant($"mixer: sfxVol {sfx:0.#} dB, musicVol {music:0.#} dB"));
            }
            foreach (string scene in SceneNames())
            {
                foreach (GameObject root in SceneManager.GetSceneByName(scene).GetRootGameObjects())
                {
                    Print(root, 0, text);
                }
            }
            return text.ToString();
        }

        /// <summary>
        /// Skips a hidden object along with its subtree. Indentation grows by two spaces only under
        /// objects that printed a line. A leaf's children are not printed, nor is a Selectable's
        /// Label child, whose text Describe already adds as a caption.
        /// </summary>
        private static void Print(GameObject go, int depth, StringBuilder text)
        {
            if (Hidden(go)) return;
            string line = Describe(go, out bool leaf);
            if (line != null)
            {
                text.Append(' ', 2 * depth).AppendLine(line);
                depth++;
            }
            if (leaf) return;
            bool labelled = go.GetComponent<Selectable>() != null;
            foreach (Transform child in go.transform)
            {
                if (!(labelled && child.name == "Label")) Print(child.gameObject, depth, text);
            }
        }

        private static string Quote(string text) => "\"" + text.Trim().Replace("\r", "").Replace("\n", " | ") + "\"";

        /// <summary>
        /// Components are examined in order. A window, hint or dialog returns at once as its
        /// bracketed name. Slots are leaves and replace whatever was collected before them. All
        /// other recognised components add to the list.
        /// </summary>
        private static string Describe(GameObject go, out bool leaf)
        {
            leaf = false;
            var parts = new List<string>();
            foreach (Component c in go.GetComponents<Component>())
            {
                switch (c)
                {
                    case WindowController _:
                    case Hint _:
                    case DialogHint _:
                        return "[" + go.name + "]";
                    case ItemSlot slot:
                        leaf = true;
                        parts.Clear();
                        bool heroSlot = (bool)Kit.Get(slot, "_heroSlot");
                        // An empty slot is listed only when it is a hero slot, showing its name,
                        // "empty" and whether it is selected.
                        if (slot.ItemData == null) return heroSlot ? go.name + ": empty" + (slot.Selected ? ", selected" : "") : null;
                        parts.Add((heroSlot ? go.name + ": " : "slot ") + slot.ItemData.name);
                        // Counted items show their number as xN, and other items show that they
                        // are owned and their upgrade level.
                        if (slot.Item != null) parts.Add(slot.ItemData.HasNumber ? "x" + slot.Item.Number : "owned, level " + slot.Item.UpgradeLevel);
                        if (((GameObject)Kit.Get(slot, "_usedPanel")).activeSelf) parts.Add("used");
                        if (slot.Selected) parts.Add("selected");
                        return string.Join(", ", parts);
                    case ProductSlot slot:
                        leaf = true;
                        parts.Clear();
                        if (slot.Product == null) return null;
                        parts.Add("slot " + ((slot.Product as Object)?.name ?? slot.Product.NameKey));
                        // Joins the number text with the number-panel text, and a slot where both
                        // are empty shows no count.
                        string number = ((Text)Kit.Get(slot, "_numberText")).text + ((Text)Kit.Get(slot, "_numberPanelText")).text;
                        if (number != "") parts.Add("x" + number);
                        if (((GameObject)Kit.Get(slot, "_usedPanel")).activeSelf) parts.Add("owned");
                        if (slot.Product.Discount != 0) parts.Add("-" + slot.Product.Discount + "%");
                        if (slot.Selected) parts.Add("selected");
                        return string.Join(", ", parts);
                    case CutSceneManager cutScene:
                        var animator = (Animator)Kit.Get(cutScene, "_animator");
                        parts.Add("plays " + (animator.PlayedStates.TryGetValue(0, out string state) ? state : "nothing"));
                        break;
                    case HeroSlot hero:
                        var skeleton = ((Spine.Unity.SkeletonGraphic)Kit.Get(hero, "_skeletonGraphic")).Skeleton;
                        parts.Add("hero " + (hero.Hero != null ? hero.Hero.name : "none") + (skeleton?.Skin != null ? ", skin " + skeleton.Skin.Name : ""));
                        break;
                    case MapPoint point:
                        parts.Add("point " + (point.Level != null ? point.Level.Data.name : "none") + ((bool)Kit.Get(point, "_available") ? ", available" : ", closed"));
                        break;
                    case Text label when label.enabled && label.text != "":
                        parts.Add(Quote(label.text));
                        break;
                    case ScrollSnapRect pages:
                        parts.Add("page " + Kit.Get(pages, "_page"));
                        break;
                    case Slider slider:
                        parts.Add(FormattableString.Invariant($"slider {slider.value}/{slider.maxValue}"));
                        break;
                    case Toggle toggle:
                        parts.Add("toggle " + (toggle.isOn ? "on" : "off") + (toggle.interactable ? "" : ", disabled"));
                        break;
                    case ToggleButton toggle:
                        parts.Add("toggle " + (toggle.State ? "on" : "off"));
                        break;
                    case Button button:
                        parts.Add("button" + (button.interactable ? "" : ", disabled"));
                        break;
                }
            }
            // A Selectable's visible Label child supplies its caption when that child's text is
            // not empty.
            Transform caption = go.GetComponent<Selectable>() != null ? go.transform.Find("Label") : null;
            if (caption != null && Shown(caption.gameObject) && caption.GetComponent<Text>()?.text is string words && words != "") parts.Add(Quote(words));
            // With nothing collected, the object prints no line of its own, and Print keeps its
            // children at the same depth.
            return parts.Count == 0 ? null : go.name.Replace("(Clone)", "") + ": " + string.Join(", ", parts);
        }
    }
}
