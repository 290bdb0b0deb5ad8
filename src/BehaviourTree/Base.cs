/*
 * Typed behaviour-tree values that hold a constant, name a variable owned by the tree, or compute
 * their result through a FunctionValue<T>, with concrete subclasses for float, int, bool, string,
 * GameObject, Object and Transform. GenericVar takes the deriving class as S, so the static
 * factories, the variable lookups and Copy all return the concrete subclass. Reads and writes
 * branch on State: Constant uses the field, Variable resolves Name through
 * ITreeOwner.GetVariable<S> on every call, and Function defers to the function object. Init must
 * run before a Function-state value is read, because the function receives the tree there.
 * OnValidate and Copy keep the function object consistent with the state and separate between
 * copies.
 */
using System;
using Sirenix.Serialization;
using UnityEngine;

namespace TorvaRio.BehaviourTree {
    /// <summary>
    /// S must be the subclass itself with a public parameterless constructor, so new S() and the
    /// casts (S)this and (S)MemberwiseClone() yield the concrete type.
    /// </summary>
    [Serializable]
    public abstract class GenericVar<T, S> : Variable where S : GenericVar<T, S>, new() {
        
        /// <summary>
        /// Read only in Variable state, where it is the key passed to tree.GetVariable.
        /// </summary>
        [SerializeField] string name;
        [SerializeField] protected T value;
        /// <summary>
        /// Consulted only in Function state; OnValidate clears it in any other state.
        /// </summary>
        [SerializeField] protected FunctionValue<T> function;
        [SerializeField] VariableState state = VariableState.Constant;

        /// <summary>
        /// A plain new S() therefore starts as None, which CanGetValue reports as false and
        /// GetValue rejects; the Create factories set the state after construction.
        /// </summary>
        public GenericVar() {
            state = VariableState.None;
            name = String.Empty;
        }

        public static S CreateConstant() {
            S ret = new S();
            ret.state = VariableState.Constant;
            ret.name = String.Empty;
            return ret;
        }

        public static S CreateConstant(T value) {
            S ret = CreateConstant();
            ret.value = value;
            return ret;
        }
        
        /// <summary>
        /// GetValue on the returned object ignores its own value field and looks up this name
        /// through the tree on each call.
        /// </summary>
        public static S CreateVariable(string name) {
            S ret = new S();
            ret.state = VariableState.Variable;
            ret.name = name;
            return ret;
        }
        
        public static S CreateVariable(string name, T value) {
            S ret = CreateVariable(name);
            ret.value = value;
            return ret;
        }
        
        public string Name {
            get => name;
            set => name = value;
        }

        public bool IsNone => state == VariableState.None;

        public VariableState State {
            get => state;
            set => state = value;
        }

        public virtual T Value {
            get => value;
            set => this.value = value;
        }

        /// <summary>
        /// Untyped access for callers that only know the variable as object; the cast throws if
        /// given another type, or null when T is a value type.
        /// </summary>
        public object GenericValue {
            get => Value;
            set => Value = (T) value;
        }

        public Type ObjectType => typeof(T);

        /// <summary>
        /// Only function-backed values need the tree ahead of time; constants and named variables
        /// receive it on each GetValue call instead.
        /// </summary>
        public void Init(ITreeOwner tree, Context context) {
            if (function != null)
                function.Init(tree, context);
        }

        /// <summary>
        /// Mirrors the branches of GetValue, so a true result for Constant or Variable means
        /// GetValue will not throw there. For example, a Variable named "Target" that the tree
        /// cannot find returns false, and with notNull the resolved variable's own Value is tested
        /// rather than this one's.
        /// </summary>
        public bool CanGetValue(ITreeOwner tree, bool notNull = false) {
            switch (State) {
                case VariableState.Constant:
                    if (notNull)
                        return Value != null;
                    return true;
                case VariableState.Variable:
                    S variable = tree.GetVariable<S>(Name);
                    if (variable == null) return false;
                    if (notNull) return variable.Value != null;
                    return true;
                case VariableState.Function:
                    if (function == null) return false;
                    return function.CanGetValue();
                default:
                    return false;
            }
        }

        /// <summary>
        /// Variable lookups are not cached, so a variable replaced in the tree is picked up on the
        /// next call; None and a missing variable or function throw.
        /// </summary>
        public T GetValue(ITreeOwner tree) {
            switch (State) {
                case VariableState.Constant:
                    return Value;
                case VariableState.Variable:
                    S variable = tree.GetVariable<S>(Name);
                    if (variable == null)
                        throw new Exception();
                    return variable.Value;
                case VariableState.Function:
                    if (function == null)
                        throw new Exception();
                    return function.GetValue();
                default:
                    throw new Exception();
            }
        }

        /// <summary>
        /// A function-computed value has no backing variable object, so Function and None give
        /// null, as does a Variable whose name the tree does not hold.
        /// </summary>
        public S GetVar(ITreeOwner tree) {
            switch (State) {
                case VariableState.Constant:
                    return (S) this;
                case VariableState.Variable:
                    return tree.GetVariable<S>(Name);
                default:
                    return null;
            }
        }

        /// <summary>
        /// In Variable state the write goes to the resolved variable rather than to this object's
        /// field; Function and None states cannot be assigned and throw.
        /// </summary>
        public void SetValue(ITreeOwner tree, T value) {
            switch (State) {
                case VariableState.Constant:
                    Value = value;
                    break;
                case VariableState.Variable:
                    S variable = tree.GetVariable<S>(Name);
                    if (variable == null)
                        throw new Exception();
                    variable.Value = value;
                    break;
                default:
                    throw new Exception();
            }
        }

        public string ToPrettyString() {
            switch (State) {
                case VariableState.None:
                    return "None";
                case VariableState.Constant:
                    return ToPrettyStringValue();
                case VariableState.Variable:
                    return Name;
                case VariableState.Function:
                    return function != null ? function.ToPrettyString() : "None";
                default:
                    throw new Exception();
            }
        }

        protected virtual string ToPrettyStringValue() {
            return value != null ? value.ToString() : "None";
        }

        /// <summary>
        /// Unity calls this after inspector edits, so switching away from Function drops the stale
        /// function object.
        /// </summary>
        public virtual void OnValidate() {
            if (function != null) {
                if (state != VariableState.Function)
                    function = null;
                else
                    function.OnValidate();
            }
        }

        /// <summary>
        /// MemberwiseClone is shallow, so a reference-type value such as a GameObject is shared,
        /// while the function gets its own object from FunctionValue.Copy.
        /// </summary>
        public S Copy() {
            S ret =  (S)MemberwiseClone();
            if (function != null) {
                ret.function = (FunctionValue<T>)function.Copy();
            }
            return ret;
        }
    }
    
    /// <summary>
    /// Source of a computed value; _tree stays null until Init is called.
    /// </summary>
    public abstract class FunctionValue<T> {
        protected ITreeOwner _tree;

        public abstract bool CanGetValue();

        public abstract T GetValue();

        public abstract string ToPrettyString();
        
        protected FunctionValue() {
        }

        public virtual void Init(ITreeOwner tree, Context context) {
            _tree = tree;
        }

        /// <summary>
        /// Shallow clone, so any reference fields a subclass adds are shared between original and
        /// copy.
        /// </summary>
        public virtual object Copy() {
            return MemberwiseClone();
        }

        public virtual void OnValidate() {}
    }

    [Serializable]
    public class FloatVar : GenericVar<float, FloatVar> {
        public FloatVar() : base() { }
        
        protected override string ToPrettyStringValue() {
            // At least one integer digit, at least one and at most three decimals: 3 shows "3.0"
            // and 2.34567 shows "2.346".
            return value.ToString("#0.0##");
        }
    }
    
    [Serializable]
    public class IntegerVar : GenericVar<int, IntegerVar>, TorvaRio.Utilities.IInteger {
        public IntegerVar() : base() { }
        
        /// <summary>
        /// Returns the stored field directly, so in Variable or Function state nothing is resolved
        /// through the tree.
        /// </summary>
        int Utilities.IInteger.Value => value;
    }
    
    [Serializable]
    public class BoolVar : GenericVar<bool, BoolVar> {
        public BoolVar() : base() { }
    }
    
    [Serializable]
    public class StringVar : GenericVar<string, StringVar> {
        public StringVar() : base() {
            // Starting from an empty string means a constant prints as an empty string instead of
            // "None" and passes the notNull check.
            value = String.Empty;
        }
    }
    
    [Serializable]
    public class GameObjectVar : GenericVar<GameObject, GameObjectVar> {
        /// <summary>
        /// Cached value.transform, filled lazily by Transform.
        /// </summary>
        Transform transform;
        
        public GameObjectVar() : base() {
            
        }

        public override GameObject Value {
            get => value;
            set {
                // Clearing the cache makes Transform fetch the new object's transform on next
                // access.
                this.value = value;
                transform = null;
            }
        }

        public Transform Transform {
            get {
                if (transform == null && value != null)
                    transform = value.transform;
                return transform;
            }
        }

        /// <summary>
        /// Inspector edits write the serialized field without going through the Value setter, so
        /// the cache is dropped here too.
        /// </summary>
        public override void OnValidate() {
            base.OnValidate();
            transform = null;
        }
    }
    
    [Serializable]
    public class ObjectVar : GenericVar<UnityEngine.Object, ObjectVar> {
        public ObjectVar() : base() { }
    }
    
    [Serializable]
    public class TransformVar : GenericVar<Transform, TransformVar> {
        public TransformVar() : base() { }
    }

    
    
}
