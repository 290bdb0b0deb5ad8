/*
 * A MonoBehaviour holding a list of named behaviour-tree variables, serialized through Odin's
 * SerializationData so that the polymorphic Variable list survives Unity serialization. When
 * marked global it registers itself with Context.Instance in Awake and unregisters in OnDestroy.
 * Get finds an entry by linear name search, and Add appends only non-null, named entries whose
 * name Get<T> cannot already find.
 */
using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;

namespace TorvaRio.BehaviourTree {
    [Serializable]
    [ShowOdinSerializedPropertiesInInspector]
    public class VariablesStorage : MonoBehaviour, ISerializationCallbackReceiver, ISupportsPrefabSerialization {
        /// <summary>
        /// Set in the inspector; decides whether Awake and OnDestroy touch Context.Instance.
        /// </summary>
        [SerializeField] bool global;
        [SerializeField, HideInInspector] SerializationData serializationData;
        
        [OdinSerialize, StorageVariable]
        [HideReferenceObjectPicker]
        [ListDrawerSettings(NumberOfItemsPerPage = 30)]
        [DisableInPrefabInstances]
        List<Variable> variables = new List<Variable>();

        public List<Variable> Variables => variables;

        SerializationData ISupportsPrefabSerialization.SerializationData {
            get => serializationData;
            set => serializationData = value;
        }

        void Awake() {
            if (global)
                Context.Instance.Add<VariablesStorage>(this);
        }

        void OnDestroy() {
            if (global)
                Context.Instance.Remove<VariablesStorage>(this);
        }
        
        /// <summary>
        /// The first entry with a matching name decides the result: if it is not a T, the `as` cast
        /// yields null and later entries are not searched.
        /// </summary>
        public T Get<T>(string name) where T : class, Variable {
            for (var i = 0; i < variables.Count; i++) {
                Variable variable = variables[i];
                if (variable != null && variable.Name == name) {
                    return variable as T;
                }
            }

            return null;
        }
        
        public void Add<T>(T variable) where T : class, Variable {
            if (variable == null) {
                throw new ArgumentException("Variable is null.");
            }

            if (String.IsNullOrEmpty(variable.Name)) {
                throw new ArgumentException("Variable name is null of empty.");
            }
            // Because Get<T> returns null for a name held by a variable of another type, this
            // check only blocks a name whose existing entry is a T.
            if (Get<T>(variable.Name) != null) {
                throw new ArgumentException($"VariableStorage already contains {variable.Name}.");
            }

            variables.Add(variable);
        }
        
        /// <summary>
        /// Odin restores the Odin-serialized members, including the variables list, from
        /// serializationData.
        /// </summary>
        void ISerializationCallbackReceiver.OnAfterDeserialize() {
            UnitySerializationUtility.DeserializeUnityObject(this, ref this.serializationData, null);
        }

        /// <summary>
        /// Odin writes the Odin-serialized members into serializationData before Unity stores the
        /// component.
        /// </summary>
        void ISerializationCallbackReceiver.OnBeforeSerialize() {
            UnitySerializationUtility.SerializeUnityObject(this, ref this.serializationData, false);
        }
    }

    
}
