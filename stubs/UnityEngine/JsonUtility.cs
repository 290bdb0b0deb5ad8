// Stand-in for Unity's UnityEngine.JsonUtility: JSON of public and [SerializeField] fields (nested [Serializable] types, arrays, lists).
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        private static readonly JsonSerializerSettings s_settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldResolver(),
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        };

        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null)
            {
                return string.Empty;
            }
            (obj as ISerializationCallbackReceiver)?.OnBeforeSerialize();
            return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, s_settings);
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            object result = JsonConvert.DeserializeObject(json, type, s_settings);
            (result as ISerializationCallbackReceiver)?.OnAfterDeserialize();
            return result;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            JsonConvert.PopulateObject(json, objectToOverwrite, s_settings);
            (objectToOverwrite as ISerializationCallbackReceiver)?.OnAfterDeserialize();
        }

        // Fields only: public (not readonly, not [NonSerialized]) or [SerializeField], from the type and its bases.
        private sealed class FieldResolver : DefaultContractResolver
        {
            protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
            {
                var properties = new List<JsonProperty>();
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!f.IsNotSerialized && (f.IsPublic && !f.IsInitOnly || f.IsDefined(typeof(SerializeField), false)))
                        {
                            JsonProperty property = CreateProperty(f, memberSerialization);
                            property.Readable = true;
                            property.Writable = true;
                            properties.Add(property);
                        }
                    }
                }
                return properties;
            }
        }
    }
}
