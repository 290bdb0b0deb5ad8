// Stand-in for Unity's UnityEngine.SceneManagement.Scene: a handle to a built (or unloaded) scene.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene : IEquatable<Scene>
    {
        private readonly SceneData _data;

        internal Scene(SceneData data)
        {
            _data = data;
        }

        internal SceneData Data => _data;

        public int handle => _data?.Handle ?? 0;

        public string name => _data?.Name;

        public bool isLoaded => _data != null && _data.IsLoaded;

        public GameObject[] GetRootGameObjects()
        {
            var roots = new List<GameObject>();
            // A scene that is not loaded gives an empty array here, where Unity throws an
            // ArgumentException.
            if (isLoaded)
            {
                foreach (GameObject go in Engine.LiveObjects())
                {
                    if (go.OwnScene == _data && go.transform.parent == null)
                    {
                        roots.Add(go);
                    }
                }
            }
            return roots.ToArray();
        }

        public static bool operator ==(Scene a, Scene b) => a.handle == b.handle;

        public static bool operator !=(Scene a, Scene b) => a.handle != b.handle;

        public bool Equals(Scene other) => handle == other.handle;

        public override bool Equals(object other) => other is Scene s && Equals(s);

        public override int GetHashCode() => handle;
    }
}
