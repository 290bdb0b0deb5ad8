/*
 * Base for every effect asset. A runtime copy is attached to a person or to an effect container,
 * gets Process every frame and ends itself when its duration runs out. Attach stores the target,
 * dispels conflicting effects, starts animations and then calls the subclass OnAttach with the
 * combat context. End runs OnDetach, resets the animation track, raises DetachEvent and destroys
 * the instance; Dispel does the same early and asks the owner to remove the effect.
 */
using System;
using Sirenix.OdinInspector;
using UnityEngine;
using TorvaRio.DeadlyRage.Combat;
using TorvaRio.Utilities;
using Action = System.Action;

namespace TorvaRio.DeadlyRage.Effects
{
    [Serializable]
    public abstract class Effect : ScriptableObject
    {
        public event Action DetachEvent;

        /// <summary>
        /// Set by the owner so Dispel can take this effect out of the target's list.
        /// </summary>
        public Action<Effect> RemoveFromTargetAction { set => _removeFromTargetAction = value; }

        public bool IsEnd => _end;
        public bool IsPassive => passive;
        public float TotalTime => _totalTime;
        public bool IsAttachOnImmortal => attachOnImmortal;

        /// <summary>
        /// Seconds the effect lasts; -1 means it never times out.
        /// </summary>
        [SerializeField, MinValue(-1)]
        protected float duration;
        [SerializeField, Range(2, 4), HideInInlineEditors]
        protected int animationTrack = 3;
        [SerializeField]
        protected bool attachOnImmortal;
        /// <summary>
        /// Passive effects never time out and are not dispelled when a CanRebornEffect target
        /// falls.
        /// </summary>
        [SerializeField]
        protected bool passive;
        /// <summary>
        /// When set, attaching to a person dispels effects there that have the same Name, so only
        /// one runs.
        /// </summary>
        [SerializeField]
        protected bool detachEffectWithSameName;
        [SerializeField]
        protected string[] detachEffects;
        [SerializeField]
        protected string[] cancelEffects;
        [SerializeField, AssetList(Path = "Prefabs/Animations")]
        protected AnimationObject animationObject;
        /// <summary>
        /// Index 0 plays first, index 1 loops after it and index 2 plays on end; a single name
        /// loops.
        /// </summary>
        [SerializeField, HideInInlineEditors]
        protected string[] animationNames;

        public ActionInfo SourceInfo { get => _sourceInfo; set => _sourceInfo = value; }

        protected float _totalTime;
        /// <summary>
        /// Strength passed through Copy; each subclass decides what it means.
        /// </summary>
        protected float _power;
        private string _baseName;

        protected IPerson _target;
        protected EffectContainer _container;
        protected ActionInfo _sourceInfo;
        private Action<Effect> _removeFromTargetAction;

        protected bool _animationInit;
        protected ICombatManager _combatManager;
        /// <summary>
        /// True before attach and after End, which turns Dispel into a no-op on effects that are
        /// not running.
        /// </summary>
        protected bool _end = true;

        public virtual bool IsStandardAnimation => true;

        /// <summary>
        /// Name without any '#' suffix, built lazily from the object name. Example: 'Burn#2' gives
        /// 'Burn'.
        /// </summary>
        public string Name
        {
            get
            {
                if (string.IsNullOrEmpty(_baseName))
                {
                    InitBaseName(base.name);
                }

                return _baseName;
            }
            protected set
            {
                InitBaseName(value);
                base.name = value;
            }
        }

        /// <summary>
        /// Instantiate clones the asset; a duration of 0 keeps the asset's duration, and power is
        /// always overwritten, defaulting to 0.
        /// </summary>
        public Effect Copy(float duration = 0f, float power = 0f)
        {
            var effect = Instantiate(this);
            // Unity names a clone after its source with a clone suffix, so the source's name is
            // restored here.
            effect.Name = base.name;

            if (duration != 0f)
            {
                effect.duration = duration;
            }

            effect._power = power;

            return effect;
        }

        private void InitBaseName(string name)
        {
            var splitName = name.Split('#');
            _baseName = splitName[0];
        }

        /// <summary>
        /// Whether this effect cancels the given one, judged by its Name in cancelEffects;
        /// subclasses can add rules.
        /// </summary>
        public virtual bool IsCancel(Effect effect)
        {
            return cancelEffects != null && Array.IndexOf(cancelEffects, effect.Name) != -1;
        }

        public void Attach(IPerson target, ICombatManager combatManager)
        {
            _target = target;
            
            // Conflicting effects end, running their OnDetach, before this effect's OnAttach runs.
            foreach (var effect in target.GetEffects())
            {
                // && binds tighter than ||, so an effect is dispelled either for a matching Name
                // when detachEffectWithSameName is set, or when its Name is listed in
                // detachEffects.
                if (detachEffectWithSameName && effect.Name == Name || detachEffects != null && Array.IndexOf(detachEffects, effect.Name) != -1)
                {
                    effect.Dispel();
                }
            }

            Attach(combatManager);
        }

        /// <summary>
        /// A container has no person target; RunAnimations then parents the animation object to the
        /// container.
        /// </summary>
        public void Attach(EffectContainer container, ICombatManager combatManager)
        {
            _container = container;
            
            Attach(combatManager);
        }
        
        private void Attach(ICombatManager combatManager)
        {
            _combatManager = combatManager;
            _end = false;
            RunAnimations();

            OnAttach(combatManager.Context);
        }

        public void Process(float deltaTime)
        {
            _totalTime += deltaTime;

            if (animationObject != null)
            {
                animationObject.SkeletonAnimation.timeScale = _combatManager.TimeScale;
            }

            OnUpdate(deltaTime);

            // Example: duration 2 with steps of 0.5 ends on the fourth Process, after OnUpdate has
            // still run for that step.
            if (!passive && duration != -1 && _totalTime >= duration)
            {
                End();
            }
        }

        private void End()
        {
            _end = true;
            OnDetach();
            
            if (IsStandardAnimation && !ArrayUtils.IsNullOrEmpty(animationNames))
            {
                // With three or more names the end animation plays; with fewer the track is
                // cleared. Neither happens when an animation object is used.
                if (animationNames.Length >= 3)
                {
                    if (animationObject == null)
                    {
                        _target.View.SetAnimation(animationNames[2], false, animationTrack);
                    }
                }
                else if (animationObject == null)
                {
                    _target.View.SetAnimation(null, false, animationTrack);
                }
            }

            DetachEvent?.Invoke();

            // Unity defers Destroy to the end of the frame, so the lines after it still run.
            Destroy(this);

            if (animationObject != null)
            {
                Destroy(animationObject.gameObject);
            }
        }

        /// <summary>
        /// Ends early and asks the owner to remove it; a second call returns at once because _end
        /// is already set.
        /// </summary>
        public void Dispel()
        {
            if (_end)
            {
                return;
            }

            End();
            _removeFromTargetAction?.Invoke(this);
        }

        private void RunAnimations()
        {
            if (IsStandardAnimation)
            {
                if (animationObject != null)
                {
                    // Replaces the asset reference with a live instance, so End destroys the
                    // instance and not the asset.
                    animationObject = Instantiate(animationObject);
                    
                    if (_target != null)
                    {
                        _target.View.AddAnimationObject(animationObject);
                    }
                    else
                    {
                        animationObject.transform.SetParent(_container.transform, false);
                        animationObject.Init(null);
                    }
                    
                    animationObject.RunAnimations();
                }
                else if (!ArrayUtils.IsNullOrEmpty(animationNames))
                {
                    if (animationNames.Length == 1)
                    {
                        _target.View.SetAnimation(animationNames[0], true, animationTrack);
                    }
                    else
                    {
                        _target.View.SetAnimation(animationNames[0], false, animationTrack);
                        _target.View.AddAnimation(animationNames[1], true, animationTrack);
                    }
                }
            }
        }

        public virtual int GetArmor(int damage, ActionInfo action)
        {
            return 0;
        }

        public virtual bool IsImmortal(ActionInfo actionInfo)
        {
            return false;
        }

        protected abstract void OnAttach(Context context);
        protected abstract void OnUpdate(float deltaTime);
        protected abstract void OnDetach();
    }
}
