using System;
using System.Collections.Generic;
using TorvaRio.DeadlyRage.Combat;
using TorvaRio.DeadlyRage.Effects;
using UnityEngine;

namespace TorvaRio.DeadlyRage.Skills
{
    /// <summary>
    /// Base of every skill asset. The person keeps its own copy, calls Init once, Cast to start and
    /// Process every step. The subclass runs its phases in OnUpdate: phase 1 is the first update
    /// after Cast, 0 means idle, and setting -1 finishes the skill. OnInterrupt runs on both an
    /// interrupt and a natural finish, while the phase still holds its value.
    /// The base spends no fury; subclasses do that themselves.
    /// </summary>
    public abstract class Skill : ScriptableObject
    {
        [SerializeField] private SkillUI _skillUI;

        protected IPerson _source;
        protected IEventManager _eventManager;
        protected int _phase;
        protected float _totalTime;
        protected Direction _castDirection;

        private List<IProcess> _processes;
        private bool _updating;
        private bool _interruptPending;

        public event Action OnInterruptEvent;
        public event Action OnEndEvent;

        public SkillUI SkillUI => _skillUI;
        public bool IsBan { get; set; }
        /// <summary>
        /// False while a fresh cast has not yet reached its interrupt time, so a caller that
        /// interrupts right after commanding the cast does not cancel it.
        /// </summary>
        public bool IsInterruptible { get; protected internal set; }
        /// <summary>
        /// Set by a CanTurnProcess while its window is open; the person lets the caster turn then.
        /// </summary>
        public bool CanTurn { get; internal set; }
        public bool IsCast => _phase != 0;
        /// <summary>
        /// A skill costing more fury than the caster can hold can never be cast.
        /// </summary>
        public bool IsAvailable => GetCostFury() <= _source.FuryMax;
        /// <summary>
        /// False for instant skills that leave the person's state and cast slot alone.
        /// </summary>
        public virtual bool IsChangeState => true;

        internal IPerson Source => _source;
        internal float TotalTime => _totalTime;

        /// <summary>
        /// A fresh value per read, so callers may change their copy.
        /// </summary>
        protected internal ActionInfo ActionInfo => new ActionInfo
        {
            sourcePosition = _source.Position.x,
            sourceId = _source.Id,
            actionName = name,
            groupId = _source.GroupId,
            healAnimation = true
        };

        public void Init(Context context, IPerson source)
        {
            _source = source;
            _eventManager = context.Get<IEventManager>();
            _processes = new List<IProcess>();
            _phase = 0;
            IsInterruptible = true;
            OnInit(context);
        }

        public void Cast(Direction direction)
        {
            StopProcesses();
            _castDirection = direction;
            _totalTime = 0;
            _phase = 1;
            IsInterruptible = false;
            CanTurn = false;
        }

        public void Process(float deltaTime)
        {
            if (_phase == 0)
            {
                return;
            }

            _totalTime += deltaTime;
            _updating = true;
            for (int i = 0; i < _processes.Count; i++)
            {
                _processes[i].Process(deltaTime);
            }

            OnUpdate(deltaTime);
            _updating = false;

            if (_interruptPending)
            {
                _interruptPending = false;
                Interrupt();
            }
            else if (_phase == -1)
            {
                Stop();
                OnEndEvent?.Invoke();
            }
        }

        /// <summary>
        /// Does nothing on an idle skill, so it is safe on a skill that has already ended. Asked
        /// from inside the skill's own update (e.g. its caster's Suicide), it waits until the update
        /// returns, so the subclass cannot restart its phases afterwards.
        /// </summary>
        public void Interrupt()
        {
            if (_phase == 0)
            {
                return;
            }

            if (_updating)
            {
                _interruptPending = true;
                return;
            }

            Stop();
            OnInterruptEvent?.Invoke();
        }

        public bool IsCanCast()
        {
            return IsAvailable && !IsBan && IsCastConditionTrue();
        }

        public virtual bool IsCastConditionTrue()
        {
            return true;
        }

        public virtual int GetCostFury()
        {
            return 0;
        }

        /// <summary>
        /// Called on the running skill before it is interrupted for the new cast; skill == this
        /// marks a combo continuation.
        /// </summary>
        public virtual void OnCastSkill(Skill skill)
        {
        }

        protected void AddProcess(IProcess process)
        {
            _processes.Add(process);
        }

        protected virtual void OnInit(Context context)
        {
        }

        protected abstract void OnUpdate(float deltaTime);

        protected virtual void OnInterrupt()
        {
        }

        private void Stop()
        {
            StopProcesses();
            OnInterrupt();
            _phase = 0;
            IsInterruptible = true;
            CanTurn = false;
        }

        private void StopProcesses()
        {
            for (int i = 0; i < _processes.Count; i++)
            {
                _processes[i].Stop();
            }
            _processes.Clear();
        }
    }
}
