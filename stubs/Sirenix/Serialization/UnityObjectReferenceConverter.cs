// Stand-in part of Odin Serializer (Sirenix.Serialization): writes a reference to a Unity object as its index in SerializationData.ReferencedUnityObjects.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Sirenix.Serialization
{
    internal sealed class UnityObjectReferenceConverter : JsonConverter
    {
        private readonly List<UnityEngine.Object> _references;

        public UnityObjectReferenceConverter(List<UnityEngine.Object> references)
        {
            _references = references;
        }

        public override bool CanConvert(Type objectType)
        {
            return typeof(UnityEngine.Object).IsAssignableFrom(objectType);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // A destroyed object counts as null, as in Unity.
            var unityObject = (UnityEngine.Object)value;
            if (unityObject == null)
            {
                writer.WriteNull();
                return;
            }
            var index = _references.FindIndex(reference => ReferenceEquals(reference, unityObject));
            if (index < 0)
            {
                index = _references.Count;
                _references.Add(unityObject);
            }
            writer.WriteValue(index);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType != JsonToken.Integer)
            {
                return null;
            }
            var index = Convert.ToInt32(reader.Value);
            var reference = index < _references.Count ? _references[index] : null;
            return objectType.IsInstanceOfType(reference) ? reference : null;
        }
    }
}
