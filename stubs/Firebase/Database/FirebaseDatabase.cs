// Stand-in for Firebase's Firebase.Database.FirebaseDatabase: no online database; one JSON tree kept in
// firebase_database.json under Application.persistentDataPath, so values survive restarts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Firebase.Database
{
    public class FirebaseDatabase
    {
        private static FirebaseDatabase _defaultInstance;

        static FirebaseDatabase()
        {
            UnityEngine.Engine.Resetting += () => _defaultInstance = null;
        }

        private readonly Dictionary<string, EventHandler<ValueChangedEventArgs>> _handlers =
            new Dictionary<string, EventHandler<ValueChangedEventArgs>>();

        public static FirebaseDatabase DefaultInstance => _defaultInstance ??= new FirebaseDatabase();

        public DatabaseReference RootReference => new DatabaseReference(this, "");

        private static string FilePath => Path.Combine(Application.persistentDataPath, "firebase_database.json");

        internal static string Combine(string path, string child)
        {
            // Joins the segments without checking for the key characters Firebase rejects (., $,
            // #, [ and ]), so a bad child path is accepted here.
            return string.Join("/", (path + "/" + child).Split('/', StringSplitOptions.RemoveEmptyEntries));
        }

        internal DataSnapshot Read(string path)
        {
            return new DataSnapshot(Find(Load(), path)?.DeepClone());
        }

        internal void Write(string path, string json)
        {
            var value = string.IsNullOrEmpty(json) ? null : JToken.Parse(json);
            var root = Load();
            var old = Find(root, path);
            if (JToken.DeepEquals(old, value))
            {
                return;
            }
            var segments = path.Split('/', StringSplitOptions.RemoveEmptyEntries);
            if (segments.Length == 0)
            {
                // A plain value written at the root leaves an empty tree here, whereas Firebase
                // stores a primitive at the root.
                root = value as JObject ?? new JObject();
            }
            else
            {
                var parent = root;
                foreach (var segment in segments.Take(segments.Length - 1))
                {
                    if (parent[segment] is not JObject next)
                    {
                        next = new JObject();
                        parent[segment] = next;
                    }
                    parent = next;
                }
                if (value == null || value.Type == JTokenType.Null)
                {
                    parent.Remove(segments[^1]);
                }
                else
                {
                    parent[segments[^1]] = value;
                }
            }
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, root.ToString());
            // The watched path itself, those above it and those below it see a change.
            foreach (var watched in _handlers.Keys.ToList())
            {
                if (watched == path || IsUnder(path, watched) || IsUnder(watched, path))
                {
                    _handlers[watched]?.Invoke(this, new ValueChangedEventArgs(Read(watched)));
                }
            }
        }

        internal void AddHandler(string path, EventHandler<ValueChangedEventArgs> handler)
        {
            _handlers.TryGetValue(path, out var handlers);
            _handlers[path] = handlers + handler;
            // The first value arrives during the subscription call itself, while Firebase raises
            // ValueChanged later, asynchronously.
            handler?.Invoke(this, new ValueChangedEventArgs(Read(path)));
        }

        internal void RemoveHandler(string path, EventHandler<ValueChangedEventArgs> handler)
        {
            if (_handlers.TryGetValue(path, out var handlers))
            {
                _handlers[path] = handlers - handler;
            }
        }

        private static bool IsUnder(string path, string ancestor)
        {
            return ancestor.Length == 0 || path.StartsWith(ancestor + "/", StringComparison.Ordinal);
        }

        private static JObject Load()
        {
            return File.Exists(FilePath) ? JObject.Parse(File.ReadAllText(FilePath)) : new JObject();
        }

        private static JToken Find(JObject root, string path)
        {
            JToken token = root;
            foreach (var segment in path.Split('/', StringSplitOptions.RemoveEmptyEntries))
            {
                token = (token as JObject)?[segment];
            }
            // An object without children is no value, as in Firebase.
            return token is JObject o && !o.HasValues ? null : token;
        }
    }
}
