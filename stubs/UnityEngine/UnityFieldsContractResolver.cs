// Stand-in engine internals (no Unity counterpart): the fields Unity stores (public and [SerializeField] instance fields; for Odin
// also [OdinSerialize] ones), and a Newtonsoft.Json resolver that stores an object as those fields, those of its base classes
// included, no properties. Used by Instantiate, JsonUtility and the Odin serializer stand-in.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Sirenix.Serialization;

namespace UnityEngine
{
    internal sealed class UnityFieldsContractResolver : DefaultContractResolver
    {
        private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private readonly bool _odinFields;

        public UnityFieldsContractResolver(bool odinFields)
        {
            _odinFields = odinFields;
        }

        public static bool IsSerialized(FieldInfo field, bool odinFields)
        {
            return (field.IsPublic || field.IsDefined(typeof(SerializeField), true) || odinFields && field.IsDefined(typeof(OdinSerializeAttribute), true))
                && !field.IsNotSerialized && !field.IsInitOnly && !typeof(Delegate).IsAssignableFrom(field.FieldType);
        }

        protected override JsonObjectContract CreateObjectContract(Type objectType)
        {
            var contract = base.CreateObjectContract(objectType);
            // Like Odin, a type without a parameterless constructor is made without running one.
            if (contract.DefaultCreator == null && !objectType.IsAbstract && !objectType.IsInterface)
            {
                contract.DefaultCreator = () => RuntimeHelpers.GetUninitializedObject(objectType);
            }
            // Structs are copied by value, so they get no reference ids.
            if (objectType.IsValueType)
            {
                contract.IsReference = false;
            }
            return contract;
        }

        protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
        {
            var hierarchy = new Stack<Type>();
            for (var current = type; current != null && current != typeof(object); current = current.BaseType)
            {
                hierarchy.Push(current);
            }
            var properties = new List<JsonProperty>();
            var names = new HashSet<string>();
            foreach (var declaring in hierarchy)
            {
                foreach (var field in declaring.GetFields(Declared))
                {
                    if (!IsSerialized(field, _odinFields))
                    {
                        continue;
                    }
                    var property = CreateProperty(field, memberSerialization);
                    property.Readable = true;
                    property.Writable = true;
                    property.Ignored = false;
                    // A base class may use the same name for a private field.
                    property.PropertyName = names.Add(field.Name) ? field.Name : declaring.Name + "." + field.Name;
                    properties.Add(property);
                }
            }
            return properties;
        }
    }
}
