// Stand-in engine driver (no Unity counterpart): keeps every GameObject, sends Unity's messages by name and steps frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        private static readonly List<GameObject> s_objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        private static readonly List<Object> s_pendingDestroy = new List<Object>();
        private static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();

        static Engine()
        {
            Reset();
        }

        // Length of one frame in seconds (unscaled).
        public static float FrameSeconds { get; set; } = 0.02f;

        internal static bool InFrame { get; private set; }

        // Touching the class runs its static constructor, which sets up the first empty scene.
        internal static void EnsureStarted()
        {
        }

        // Stand-in services keep their state per run of the player; a reset starts them afresh.
        internal static event Action Resetting;

        public static void Reset()
        {
            Resetting?.Invoke();
            SceneManager.Reset();
            foreach (GameObject go in s_objects)
            {
                foreach (Component c in go.ComponentList)
                {
                    c._destroyed = true;
                }
                go._destroyed = true;
            }
            s_objects.Clear();
            s_behaviours.Clear();
            s_pendingDestroy.Clear();
            Coroutines.Reset();
            Time.Reset();
            Input.Reset();
            PlayerPrefs.Reset();
        }

        // The player leaving the game: OnApplicationPause(true) then OnApplicationQuit, as a phone's app does when closed.
        public static void Quit()
        {
            for (int i = 0; i < s_behaviours.Count; i++)
            {
                MonoBehaviour mb = s_behaviours[i];
                if (mb.OnEnableCalled && !mb._destroyed)
                {
                    Send(mb, "OnApplicationPause", true);
                }
            }
            // Here nothing follows OnApplicationQuit, so the objects stay alive until Reset.
            // Unity, by contrast, goes on to disable and destroy every object after quitting,
            // sending OnDisable and OnDestroy.
            SendToRunning("OnApplicationQuit");
        }

        public static GameObject CreatePrefab(string name) => new GameObject(name, (SceneData)null, typeof(Transform));

        public static void Step()
        {
            InFrame = true;
            try
            {
                Time.frameCount++;
                Time.unscaledDeltaTime = FrameSeconds;
                Time.unscaledTime += FrameSeconds;
                Time.deltaTime = FrameSeconds * Time.timeScale;
                Time.time += Time.deltaTime;
                Input.BeginFrame();
                SceneManager.BeginFrame();
                RunStarts();
                float frameTime = Time.time;
                float frameDelta = Time.deltaTime;
                // Unlike Unity, no Time.maximumDeltaTime cap limits how many FixedUpdate steps one
                // frame catches up. A large FrameSeconds or timeScale therefore runs every step
                // that is due.
                while (Time.fixedDeltaTime > 0f && Time.fixedTime + Time.fixedDeltaTime <= frameTime + 1e-5f)
                {
                    Time.fixedTime += Time.fixedDeltaTime;
                    Time.time = Time.fixedTime;
                    Time.deltaTime = Time.fixedDeltaTime;
                    SendToRunning("FixedUpdate");
                }
                Time.time = frameTime;
                Time.deltaTime = frameDelta;
                SendToRunning("Update");
                Coroutines.Tick(false);
                SendToRunning("LateUpdate");
                Coroutines.Tick(true);
                // Pending destroys are carried out only after the end-of-frame coroutine pass. In
                // Unity, Destroy completes after the Update loop and before rendering, so an
                // object destroyed during the frame is already gone when WaitForEndOfFrame
                // resumes.
                while (s_pendingDestroy.Count > 0)
                {
                    Object[] due = s_pendingDestroy.ToArray();
                    s_pendingDestroy.Clear();
                    foreach (Object o in due)
                    {
                        DestroyNow(o);
                    }
                }
                s_objects.RemoveAll(go => go._destroyed);
                s_behaviours.RemoveAll(mb => mb._destroyed);
            }
            finally
            {
                InFrame = false;
            }
        }

        private static void RunStarts()
        {
            for (int i = 0; i < s_behaviours.Count; i++)
            {
                MonoBehaviour mb = s_behaviours[i];
                if (!mb.Started && mb.OnEnableCalled && !mb._destroyed)
                {
                    mb.Started = true;
                    if (Send(mb, "Start") is IEnumerator routine)
                    {
                        mb.StartCoroutine(routine);
                    }
                }
            }
        }

        private static void SendToRunning(string message)
        {
            for (int i = 0; i < s_behaviours.Count; i++)
            {
                MonoBehaviour mb = s_behaviours[i];
                if (mb.Started && mb.OnEnableCalled && !mb._destroyed)
                {
                    Send(mb, message);
                }
            }
        }

        // Calls a message method (any access level, most derived first); exceptions are logged as Unity does.
        internal static object Send(Object target, string message, params object[] args)
        {
            Type type = target.GetType();
            if (!s_methods.TryGetValue((type, message), out MethodInfo method))
            {
                Type[] parameters = Array.ConvertAll(args, arg => arg.GetType());
                for (Type t = type; method == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, parameters, null);
                }
                s_methods[(type, message)] = method;
            }
            if (method == null)
            {
                return null;
            }
            try
            {
                return method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e, target);
                return null;
            }
        }

        internal static void Register(GameObject go) => s_objects.Add(go);

        // Objects of loaded scenes (not prefabs), in creation order.
        internal static GameObject[] LiveObjects()
        {
            return s_objects.FindAll(go => !go._destroyed && go.Root.OwnScene != null && go.Root.OwnScene.IsLoaded).ToArray();
        }

        internal static int RootIndex(GameObject go)
        {
            int index = 0;
            foreach (GameObject other in s_objects)
            {
                if (other == go)
                {
                    return index;
                }
                if (other.OwnScene == go.OwnScene && other.transform.parent == null)
                {
                    index++;
                }
            }
            return -1;
        }

        // Brings a component's messages in line with its state: Awake and OnEnable when it runs, OnDisable when it stops.
        internal static void Refresh(Component component)
        {
            if (!(component is MonoBehaviour mb) || mb._destroyed || mb.gameObject == null)
            {
                return;
            }
            GameObject go = mb.gameObject;
            if (!mb.Awoken && go.IsLive && go.activeInHierarchy)
            {
                mb.Awoken = true;
                s_behaviours.Add(mb);
                Send(mb, "Awake");
            }
            bool enable = mb.Awoken && !mb._destroyed && mb.enabled && go.IsLive && go.activeInHierarchy;
            if (enable && !mb.OnEnableCalled)
            {
                mb.OnEnableCalled = true;
                Send(mb, "OnEnable");
            }
            else if (!enable && mb.OnEnableCalled)
            {
                mb.OnEnableCalled = false;
                Send(mb, "OnDisable");
            }
        }

        internal static void RefreshTree(GameObject go)
        {
            foreach (Transform t in go.transform.SelfAndDescendants())
            {
                foreach (Component c in t.gameObject.ComponentList.ToArray())
                {
                    Refresh(c);
                }
            }
        }

        // After a scene's builder returned: Awake/OnEnable for its objects in creation order.
        internal static void WakeScene(SceneData scene)
        {
            foreach (GameObject go in s_objects.ToArray())
            {
                if (!go._destroyed && go.Root.OwnScene == scene)
                {
                    foreach (Component c in go.ComponentList.ToArray())
                    {
                        Refresh(c);
                    }
                }
            }
        }

        internal static void DestroySceneObjects(SceneData scene)
        {
            foreach (GameObject go in s_objects.ToArray())
            {
                if (go.OwnScene == scene && go.transform.parent == null)
                {
                    DestroyNow(go);
                }
            }
        }

        internal static void DestroyLater(Object obj)
        {
            if (obj && !s_pendingDestroy.Contains(obj))
            {
                s_pendingDestroy.Add(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj)
            {
                return;
            }
            if (obj is GameObject go)
            {
                var all = new List<GameObject>();
                foreach (Transform t in go.transform.SelfAndDescendants())
                {
                    all.Add(t.gameObject);
                }
                foreach (GameObject g in all)
                {
                    foreach (Component c in g.ComponentList.ToArray())
                    {
                        Disable(c);
                    }
                }
                // Every OnDestroy runs while the siblings are still alive, as in Unity.
                foreach (GameObject g in all)
                {
                    foreach (Component c in g.ComponentList.ToArray())
                    {
                        Finish(c, false);
                    }
                }
                foreach (GameObject g in all)
                {
                    foreach (Component c in g.ComponentList)
                    {
                        c._destroyed = true;
                    }
                    g._destroyed = true;
                }
                go.transform.DetachFromParent();
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted.");
            }
            else if (obj is Component component)
            {
                component.gameObject.ComponentList.Remove(component);
                Disable(component);
                Finish(component);
            }
            else
            {
                // Here an object that is neither a GameObject nor a component is only marked
                // destroyed and gets no OnDisable or OnDestroy. Unity sends both to a destroyed
                // ScriptableObject.
                obj._destroyed = true;
            }
        }

        private static void Disable(Component c)
        {
            if (c is MonoBehaviour mb && mb.OnEnableCalled)
            {
                mb.OnEnableCalled = false;
                Send(mb, "OnDisable");
            }
        }

        private static void Finish(Component c, bool mark = true)
        {
            if (c is MonoBehaviour mb)
            {
                Coroutines.Stop(mb);
                if (mb.Awoken && !mb._destroyed)
                {
                    Send(mb, "OnDestroy");
                }
            }
            c._destroyed |= mark;
        }
    }
}
