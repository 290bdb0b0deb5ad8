// Stand-in for Unity's UnityEngine.SceneManagement.SceneManager: scenes are built by code the host registers per scene name.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        private static readonly Dictionary<string, Action> s_builders = new Dictionary<string, Action>();
        private static readonly List<SceneData> s_loaded = new List<SceneData>();
        private static readonly List<(AsyncOperation Operation, string Name, LoadSceneMode Mode)> s_loading = new List<(AsyncOperation, string, LoadSceneMode)>();
        private static readonly List<(AsyncOperation Operation, SceneData Scene)> s_unloading = new List<(AsyncOperation, SceneData)>();
        private static readonly List<(string Name, LoadSceneMode Mode)> s_deferred = new List<(string, LoadSceneMode)>();
        private static SceneData s_active;
        private static SceneData s_building;
        private static int s_nextHandle;

        static SceneManager()
        {
            Engine.EnsureStarted();
        }

        public static event UnityEngine.Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static int sceneCount => s_loaded.Count;

        // Scene that `new GameObject` joins: the one being built, else the active one.
        internal static SceneData SceneForNewObjects => s_building ?? s_active;

        public static void RegisterBuilder(string sceneName, Action builder) => s_builders[sceneName] = builder;

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded || !s_loaded.Contains(scene.Data))
            {
                return false;
            }
            s_active = scene.Data;
            return true;
        }

        public static Scene GetSceneAt(int index) => new Scene(s_loaded[index]);

        public static Scene GetSceneByName(string name)
        {
            foreach (SceneData data in s_loaded)
            {
                if (data.Name == name)
                {
                    return new Scene(data);
                }
            }
            return default;
        }

        // Immediate when called from outside a frame (host, tests); from inside a frame it happens at the start of the next one, as in Unity.
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            CheckBuilder(sceneName);
            if (Engine.InFrame)
            {
                s_deferred.Add((sceneName, mode));
            }
            else
            {
                Load(sceneName, mode);
            }
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            CheckBuilder(sceneName);
            var operation = new AsyncOperation();
            s_loading.Add((operation, sceneName, mode));
            return operation;
        }

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            if (!scene.isLoaded)
            {
                return null;
            }
            // Unity refuses to unload the last loaded scene, but here it is queued like any other.
            var operation = new AsyncOperation();
            s_unloading.Add((operation, scene.Data));
            return operation;
        }

        private static void CheckBuilder(string sceneName)
        {
            // An unknown scene name throws here; Unity logs an error instead, and LoadSceneAsync
            // returns null.
            if (!s_builders.ContainsKey(sceneName))
            {
                throw new ArgumentException("Scene '" + sceneName + "' has no registered builder.");
            }
        }

        private static void Load(string sceneName, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (SceneData old in s_loaded.ToArray())
                {
                    Unload(old);
                }
            }
            SceneData data = NewScene(sceneName);
            SceneData outer = s_building;
            s_building = data;
            try
            {
                s_builders[sceneName]();
            }
            finally
            {
                s_building = outer;
            }
            if (mode == LoadSceneMode.Single || s_active == null)
            {
                s_active = data;
            }
            data.Ready = true;
            Engine.WakeScene(data);
            sceneLoaded?.Invoke(new Scene(data), mode);
        }

        private static SceneData NewScene(string name)
        {
            var data = new SceneData { Handle = ++s_nextHandle, Name = name, IsLoaded = true };
            s_loaded.Add(data);
            return data;
        }

        private static void Unload(SceneData data)
        {
            Engine.DestroySceneObjects(data);
            data.IsLoaded = false;
            s_loaded.Remove(data);
            if (s_active == data)
            {
                s_active = s_loaded.Count > 0 ? s_loaded[0] : null;
            }
        }

        // Start of a frame: LoadScene calls made during the last frame, then the async loads and unloads that are due.
        internal static void BeginFrame()
        {
            var deferred = s_deferred.ToArray();
            s_deferred.Clear();
            foreach (var (name, mode) in deferred)
            {
                Load(name, mode);
            }
            foreach (var (operation, scene) in s_unloading.ToArray())
            {
                s_unloading.RemoveAt(0);
                if (scene.IsLoaded)
                {
                    Unload(scene);
                }
                operation.Finish();
            }
            bool earlierWaiting = false;
            foreach (var entry in s_loading.ToArray())
            {
                // A load reaches 0.9 on the first frame and can finish on the next; Unity takes as
                // many frames as the load needs.
                if (entry.Operation.progress < 0.9f)
                {
                    entry.Operation.progress = 0.9f;
                    earlierWaiting = true;
                }
                else if (!entry.Operation.allowSceneActivation || earlierWaiting)
                {
                    earlierWaiting = true;
                }
                else
                {
                    s_loading.Remove(entry);
                    Load(entry.Name, entry.Mode);
                    entry.Operation.Finish();
                }
            }
        }

        internal static void Reset()
        {
            foreach (SceneData old in s_loaded.ToArray())
            {
                Unload(old);
            }
            s_loading.Clear();
            s_unloading.Clear();
            s_deferred.Clear();
            s_building = null;
            s_active = NewScene("Untitled");
            s_active.Ready = true;
        }
    }
}
