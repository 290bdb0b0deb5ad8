// Stand-in part of Odin Serializer (Sirenix.Serialization): tells Newtonsoft.Json to store an object as Unity and Odin would:
// its public, [SerializeField] and [OdinSerialize] instance fields, those of its base classes included; no properties.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Sirenix.Serialization
{
    internal sealed class UnityFieldsContractResolver : DefaultContractResolver
    {
        private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public static bool IsUnityField(FieldInfo field)
        {
            return (field.IsPublic || field.IsDefined(typeof(UnityEngine.SerializeField), true) || field.IsDefined(typeof(OdinSerializeAttribute), true))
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
                    if (!IsUnityField(field))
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
