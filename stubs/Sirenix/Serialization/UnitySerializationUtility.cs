// Stand-in for Odin Serializer's Sirenix.Serialization.UnitySerializationUtility: writes the [OdinSerialize] members of a Unity object
// (with the Unity-serialized fields when asked) into SerializationData as JSON through Newtonsoft.Json, and reads them back.
// Nested objects keep their runtime types and shared references; Unity objects go into ReferencedUnityObjects and are written as indexes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;

namespace Sirenix.Serialization
{
    public static class UnitySerializationUtility
    {
        private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static readonly UnityEngine.UnityFieldsContractResolver Resolver = new UnityEngine.UnityFieldsContractResolver(true);

        public static void SerializeUnityObject(UnityEngine.Object unityObject, ref SerializationData data, bool serializeUnityFields = false)
        {
            var references = new List<UnityEngine.Object>();
            var writer = new StringWriter();
            CreateSerializer(unityObject, serializeUnityFields, references).Serialize(writer, Members.Marker);
            data.SerializedJson = writer.ToString();
            data.ReferencedUnityObjects = references;
        }

        /// <summary>
        /// The context argument is ignored here, while Odin reads with the context it is given.
        /// </summary>
        public static void DeserializeUnityObject(UnityEngine.Object unityObject, ref SerializationData data, DeserializationContext context = null)
        {
            // Nothing stored yet leaves the members as they are.
            if (string.IsNullOrEmpty(data.SerializedJson))
            {
                return;
            }
            var references = data.ReferencedUnityObjects ?? new List<UnityEngine.Object>();
            var reader = new JsonTextReader(new StringReader(data.SerializedJson));
            // Whatever members were stored are read back.
            CreateSerializer(unityObject, true, references).Deserialize(reader, typeof(Members));
        }

        private static JsonSerializer CreateSerializer(UnityEngine.Object target, bool serializeUnityFields, List<UnityEngine.Object> references)
        {
            var serializer = new JsonSerializer
            {
                ContractResolver = Resolver,
                TypeNameHandling = TypeNameHandling.Auto,
                PreserveReferencesHandling = PreserveReferencesHandling.Objects,
                ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor
            };
            serializer.Converters.Add(new UnityObjectReferenceConverter(references));
            serializer.Converters.Add(new Members(target, serializeUnityFields));
            return serializer;
        }

        // The stored members of the target: [OdinSerialize] fields and properties, plus Unity's fields when asked,
        // declared by the target's class and its base classes.
        private sealed class Members : JsonConverter
        {
            public static readonly Members Marker = new Members(null, false);

            private readonly object _target;
            private readonly List<MemberInfo> _members = new List<MemberInfo>();

            public Members(object target, bool serializeUnityFields)
            {
                _target = target;
                for (var type = target?.GetType(); type != null && type != typeof(UnityEngine.Object); type = type.BaseType)
                {
                    foreach (var member in type.GetMembers(Declared))
                    {
                        var odin = member.IsDefined(typeof(OdinSerializeAttribute), true);
                        // Without serializeUnityFields, only [OdinSerialize] members are taken
                        // here. Odin's default policy also stores public and [SerializeField]
                        // fields that Unity itself cannot serialize, with no attribute needed.
                        if (member is FieldInfo field && (odin || serializeUnityFields && UnityEngine.UnityFieldsContractResolver.IsSerialized(field, false))
                            || member is PropertyInfo property && odin && property.CanRead && property.CanWrite)
                        {
                            _members.Add(member);
                        }
                    }
                }
            }

            public override bool CanConvert(Type objectType)
            {
                return objectType == typeof(Members);
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                writer.WriteStartObject();
                foreach (var member in _members)
                {
                    writer.WritePropertyName(Key(member));
                    serializer.Serialize(writer, GetValue(member), MemberType(member));
                }
                writer.WriteEndObject();
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                while (reader.Read() && reader.TokenType == JsonToken.PropertyName)
                {
                    var member = _members.FirstOrDefault(m => Key(m) == (string)reader.Value);
                    reader.Read();
                    if (member == null)
                    {
                        reader.Skip();
                    }
                    else
                    {
                        SetValue(member, serializer.Deserialize(reader, MemberType(member)));
                    }
                }
                return this;
            }

            // A base class may declare a private member of the same name, so the name is qualified by its class.
            private static string Key(MemberInfo member)
            {
                return member.DeclaringType.Name + "." + member.Name;
            }

            private static Type MemberType(MemberInfo member)
            {
                return member is FieldInfo field ? field.FieldType : ((PropertyInfo)member).PropertyType;
            }

            private object GetValue(MemberInfo member)
            {
                return member is FieldInfo field ? field.GetValue(_target) : ((PropertyInfo)member).GetValue(_target);
            }

            private void SetValue(MemberInfo member, object value)
            {
                if (member is FieldInfo field)
                {
                    field.SetValue(_target, value);
                }
                else
                {
                    ((PropertyInfo)member).SetValue(_target, value);
                }
            }
        }
    }
}
