/*
 * Runs a person's behaviour tree as a set of named states. Awake copies the person's AI data,
 * appends copies of the shared common states, initialises the tree and collects its TreeState
 * roots. OnEnable then starts in the Default state. ChangeState and TriggerMove only queue a
 * switch, which Process applies before ticking the current state. Tree nodes read variables
 * through GetVariable, which looks in the person's own storage before the scene's global one.
 */
using System.Collections.Generic;
using UnityEngine;
using TorvaRio.BehaviourTree;
using TorvaRio.DeadlyRage.AI;

namespace TorvaRio.DeadlyRage.Combat
{
    public class PersonAI: MonoBehaviour, ITreeOwner
    {
        private const string DefaultStateName = "Default";
        private const string TriggerMoveStateName = "TriggerMove";
        public const string PreviousStateName = "Previous";
        
        private BehaviourTreeData _treeData;

        private VariablesStorage _localStorage;
        private VariablesStorage _globalStorage;

        private IPerson _person;

        
        /// <summary>
        /// Count of outstanding deactivation requests; the AI is active only at zero.
        /// </summary>
        private int _active;
        private float _triggerX;
        private bool _lookAt;
        private bool _resetCurrentState;

        private List<TreeState> _states;
        private TreeState _currentState;
        private TreeState _normalState;
        private TreeState _nextState;
        
        public IPerson Person => _person;

        public string TargetId => _localStorage.Get<PersonVar>("Target").Value;
        public float TriggerX => _triggerX;
        public bool LookAt => _lookAt;

        /// <summary>
        /// Each false adds one request and each true removes one, never below zero: false twice
        /// then true once leaves 1, so the AI stays inactive. Going from active to inactive flags
        /// the current state for a reset on the next Process.
        /// </summary>
        public bool Active
        {
            get => _active == 0;
            set
            {
                //value = true -> _active--
                //value = false -> _active++

                var prevValue = Active;

                _active += value ? -1 : 1;
                _active = Mathf.Max(_active, 0);

                if (prevValue == true && Active == false)
                {
                    _resetCurrentState = true;
                }
            }
        }

        private void Awake()
        {
            Load(Context.Instance);
        }

        private void Load(Context context)
        {
            _localStorage = GetComponent<VariablesStorage>();
            _localStorage.Add(GenericVar<string, PersonVar>.CreateVariable("Target"));
            _localStorage.Add(GenericVar<string, PersonVar>.CreateVariable("Self"));
            _person = GetComponent<IPerson>();
            
            _treeData = _person.Data.ai.Copy();

            var dataStorage = context.Get<DataStorage>();
            var commonStates = dataStorage.CommonStates;
            var commonNodes = new List<ActionNode>();
            // Common states are copied into this tree; copies that come back null are skipped.
            foreach (ActionNode node in commonStates.RootNodes)
            {
                var copy = node.Copy(_treeData);
                if (copy != null)
                {
                    commonNodes.Add(copy);
                }
            }
            
            _treeData.AddElements(commonNodes);
            
            _treeData.Init(this, context);
            GetTreeStates();
        }

        public void Init(string id)
        {
            var self = _localStorage.Get<PersonVar>("Self");
            self.SetValue(this, id);
        }

        public void Start()
        {
            _globalStorage = Context.Instance.GetOrNull<VariablesStorage>();
        }
        
        public void ResetActive()
        {
            _active = 0;
        }

        public void Process()
        {
            // Resets the current state when a deactivation was flagged and the state is not
            // AlwaysActive, or whenever a switch is pending. This needs _currentState set, which
            // OnEnable does.
            if (_resetCurrentState && _currentState.AlwaysActive == false || _nextState != null)
            {
                _currentState.ResetStatus();
                _resetCurrentState = false;
            }

            if (_nextState != null)
            {
                if (_nextState != _currentState)
                {
                    _currentState = _nextState;
                }
                _nextState = null;
            }

            // An AlwaysActive state keeps ticking even while the AI is inactive.
            if (_currentState.AlwaysActive || Active)
            {
                _currentState.OnTick();
            }
        }

        private TreeState GetState(string name)
        {
            for (int i = 0; i < _states.Count; i++)
            {
                TreeState state = _states[i];
                if (state.StateName == name)
                {
                    return state;
                }
            }

            return null;
        }

        private void GetTreeStates()
        {
            if (_states == null)
            {
                _states = new List<TreeState>();
            }
            else
            {
                _states.Clear();
            }
            
            for (int i = 0; i < _treeData.RootNodes.Count; i++)
            {
                if (_treeData.RootNodes[i] is TreeState state)
                {
                    _states.Add(state);
                }
            }
        }

        /// <summary>
        /// "Previous" returns to the last normal state. A normal or Default target becomes the new
        /// normal state, but is switched to now only if the current state is itself normal or
        /// Default, or the request was "Previous"; any other state is queued at once. So while in a
        /// non-normal state, asking for a normal one only records it until "Previous" is requested.
        /// </summary>
        public void ChangeState(string name)
        {
            TreeState state;

            if (name == PreviousStateName)
            {
                state = _normalState;
            }
            else
            {
                state = GetState(name);
            }
            
            if (state == null)
            {
                // Unknown names are ignored.
                return;
            }
            
            if (state.Normal || state.StateName == DefaultStateName)
            {
                _normalState = state;
                if (_currentState.Normal || _currentState.StateName == DefaultStateName ||
                    name == PreviousStateName)
                {
                    _nextState = state;
                }
            }
            else
            {
                _nextState = state;
            }
        }

        public void SetTarget(string targetId)
        {
            _localStorage.Get<PersonVar>("Target").Value = targetId;
        }

        /// <summary>
        /// Stores the target x and look flag for the TriggerMove state to read, then requests that
        /// state.
        /// </summary>
        public void TriggerMove(float triggerX, bool lookAt = false)
        {
            _triggerX = triggerX;
            _lookAt = lookAt;
            ChangeState(TriggerMoveStateName);
        }

        /// <summary>
        /// Returns to the Default state at once, bypassing the queue, and clears the target, any
        /// pending switch and the deactivation count.
        /// </summary>
        public void ToSetup()
        {
            _currentState.ResetStatus();
            _currentState = GetState(DefaultStateName);
            _normalState = _currentState;
            _resetCurrentState = false;
            SetTarget(string.Empty);
            _active = 0;
            _nextState = null;
        }

        private void OnEnable()
        {
            // Unity calls OnEnable after Awake, so the state list exists here; a state is picked
            // only on first enable or after OnDisable cleared it.
            if (_currentState == null)
            {
                _currentState = GetState(DefaultStateName);
                _normalState = _currentState;
            }
        }

        private void OnDisable()
        {
            _treeData.ResetStatus();
            SetTarget(string.Empty);
            _active = 0;
            _currentState = null;
            _normalState = null;
            _nextState = null;
            _resetCurrentState = false;
        }

        BehaviourTreeData ITreeOwner.TreeData => _treeData;

        Object ITreeOwner.UnityObject => this;

        /// <summary>
        /// Local storage first, then global; the global storage is fetched in Start, so before that
        /// only local variables resolve.
        /// </summary>
        T ITreeOwner.GetVariable<T>(string name)
        {
            T value = null;
            if (_localStorage != null)
            {
                value = _localStorage.Get<T>(name);
                if (value != null)
                {
                    return value;
                }
            }

            if (_globalStorage != null)
            {
                value = _globalStorage.Get<T>(name);
            }

            return value;
        }
    }
    
    [System.Serializable]
    public class PersonVar : GenericVar<string, PersonVar>
    { }
}
