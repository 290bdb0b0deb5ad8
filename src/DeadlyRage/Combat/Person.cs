/*
 * Runs one pooled fighter through a fixed-step combat loop. Init rebuilds its stats, skill copies,
 * effects and items and registers it in the context. Process then advances the running skill, the
 * side skills, the effects and the items, turns the move commands of that step into walk velocity,
 * and clears the body once its death time is up. Commands, casts, damage, heals and effect states
 * all pass through one PersonState machine (NotInit, Stand, Move, Cast, Effect, Dead). Every path
 * that leaves a skill first takes it out of _currentSkill and only then interrupts it. Stats
 * change only through the Change methods, which clamp current values to their maxima.
 */
using System.Collections.Generic;
using TorvaRio.DeadlyRage.Effects;
using TorvaRio.DeadlyRage.Items;
using TorvaRio.DeadlyRage.Skills;
using TorvaRio.Utilities;
using UnityEngine;

namespace TorvaRio.DeadlyRage.Combat
{
    /// <summary>
    /// The fighter. Sits on the root of PersonData.prefab beside PersonAI and VariablesStorage, with
    /// the PersonView (on its SkeletonAnimation) below. Init readies it for each spawn from the pool;
    /// the combat objects manager calls Process every fixed step and then moves it by Velocity.
    /// The ability flags that effects switch off and on in pairs are counters: each false needs its
    /// true before the flag holds again.
    /// </summary>
    public class Person : MonoBehaviour, IPerson, ICanInterpolte
    {
        private const string StandAnimation = "stand";
        private const string MoveAnimation = "move";
        /// <summary>
        /// The track for a heavy person's flinch animation in ApplyDamage, passed apart from the
        /// state animations so the flinch does not change State.
        /// </summary>
        private const int HeavyAnimationTrack = 1;

        [SerializeField] private PersonData _data;

        /// <summary>
        /// Per-spawn copies in the order of _data.skills, which CheckCanCast(int) indexes into;
        /// skills are found by their copied names.
        /// </summary>
        private readonly List<Skill> _skills = new List<Skill>();
        /// <summary>
        /// Instant skills casting beside _currentSkill; Process drops each one once it stops
        /// casting.
        /// </summary>
        private readonly List<Skill> _sideSkills = new List<Skill>();
        /// <summary>
        /// Ended effects stay in this list until the next Process removes them, so lookups here
        /// check IsEnd.
        /// </summary>
        private readonly List<Effect> _effects = new List<Effect>();
        private readonly List<Item> _items = new List<Item>();

        private ICombatManager _combatManager;
        private IEventManager _eventManager;
        private AudioSource _audioSource;
        private AudioSource _priorityAudioSource;
        private InterpolatedTransform _interpolatedTransform;
        private Skill _currentSkill;

        private int _hp;
        private float _hpMaxBase;
        /// <summary>
        /// HpMax is _hpMaxBase × _hpMultiplier × _combatHpMultiplier, rounded: 100 × 1.5 × 1.2
        /// gives 180. Multipliers start at 1 and change additively, so ChangeHpMultiplier(0.5f)
        /// turns 1 into 1.5.
        /// </summary>
        private float _hpMultiplier;
        private float _combatHpMultiplier;
        private int _fury;
        private int _furyMax;
        private int _armor;
        private int _armorMax;
        private float _damageBase;
        private float _damageMultiplier;
        /// <summary>
        /// Damage is _damageBase × _damageMultiplier × _damageScale; only Init sets the scale.
        /// </summary>
        private float _damageScale;
        private float _moveSpeedBonus;
        /// <summary>
        /// Summed with _walkVelocity into Velocity. Effects add to it through ChangeEffectVelocity,
        /// and only Init resets it.
        /// </summary>
        private float _effectVelocity;
        /// <summary>
        /// Recomputed every Process from _moveRequested, and zeroed whenever a cast, effect state,
        /// Stop or death ends walking.
        /// </summary>
        private float _walkVelocity;
        /// <summary>
        /// Set by Move and consumed by the next Process, which always clears it.
        /// </summary>
        private bool _moveRequested;
        private float _deadTimer;

        /// <summary>
        /// Each counter holds how many times its flag was set false without a matching true. Two
        /// effects setting CanMove false give 2; one of them setting it true leaves 1, and the
        /// person still cannot move.
        /// </summary>
        private int _banMove;
        private int _banCast;
        private int _banHeal;
        private int _banUseItem;
        private int _banShield;
        private int _banHeavyHit;
        private int _invisible;
        private int _controlOff;
        /// <summary>
        /// Raised by SetImmortal(true) and lowered by SetImmortal(false); any count above 0 blocks
        /// damage and most effects in IsImmortal.
        /// </summary>
        private int _immortal;

        public string Id { get; private set; }
        public string Tag { get; set; }
        public int GroupId { get; private set; }
        public PersonData Data => _data;
        public Transform Transform => transform;
        public GameObject GameObject => gameObject;
        public PersonView View { get; private set; }
        public PersonAI AI { get; private set; }

        public Vector2 Position => transform.position;
        public float Velocity => _walkVelocity + _effectVelocity;
        public float MoveSpeed => _data.moveSpeed + _moveSpeedBonus;
        public PersonState State { get; private set; }
        public IStateEffect StateEffect { get; private set; }
        public float TimeScale => _combatManager.TimeScale;
        public Direction Direction { get; private set; }

        public int Hp => _hp;
        public int HpMax => Mathf.RoundToInt(_hpMaxBase * _hpMultiplier * _combatHpMultiplier);
        public int Fury => _fury;
        public int FuryMax => _furyMax;
        public int Armor => _armor;
        public int ArmorMax => _armorMax;
        public float Damage => _damageBase * _damageMultiplier * _damageScale;

        public bool CanReborn { get; set; }
        public bool Shield { get; set; }
        public bool BanMove => _banMove > 0;
        public bool CanMove { get => _banMove == 0; set => Count(ref _banMove, value); }
        public bool CanCast { get => _banCast == 0; set => Count(ref _banCast, value); }
        public bool CanHeal { get => _banHeal == 0; set => Count(ref _banHeal, value); }
        public bool CanUseItem { get => _banUseItem == 0; set => Count(ref _banUseItem, value); }
        public bool CanShield { get => _banShield == 0; set => Count(ref _banShield, value); }
        public bool CanHeavyHit { get => _banHeavyHit == 0; set => Count(ref _banHeavyHit, value); }
        public bool Visible { get => _invisible == 0; set => Count(ref _invisible, value); }

        /// <summary>
        /// Taking the hero's control away hands it to its AI (forced state) until control comes
        /// back; the player's controller hears of both changes.
        /// </summary>
        public bool ControlOn
        {
            get => _controlOff == 0;
            set
            {
                // The old value is kept so only a real change reaches the AI and the event. A
                // second ban, or lifting one of two bans, leaves ControlOn as it was and does
                // nothing here.
                bool old = ControlOn;
                Count(ref _controlOff, value);
                if (old != ControlOn && Id == _combatManager.PlayerName)
                {
                    // The AI runs exactly while control is off, and only for the person whose Id
                    // is the player's name.
                    AI.Active = !ControlOn;
                    _eventManager.TriggerEvent(new ChangePersonControllEvent { active = ControlOn });
                }
            }
        }

        /// <summary>
        /// A living person free to move may turn while no skill runs, or inside the running skill's
        /// turn window.
        /// </summary>
        public bool CanTurn => !IsDead() && CanMove && (_currentSkill == null || _currentSkill.CanTurn);

        /// <summary>
        /// Runs once per pooled object, before any Init. The view is loaded and both audio sources
        /// are added here, so each respawn reuses them and Init only routes them to the mixer
        /// group.
        /// </summary>
        private void Awake()
        {
            State = PersonState.NotInit;
            AI = GetComponent<PersonAI>();
            View = GetComponentInChildren<PersonView>();
            View.Load(Context.Instance, _data);
            _audioSource = gameObject.AddComponent<AudioSource>();
            _priorityAudioSource = gameObject.AddComponent<AudioSource>();
        }

        /// <summary>
        /// Must run before Process or any command. The object comes from a pool, so every field a
        /// previous life could have changed is reset here.
        /// </summary>
        public void Init(PersonInitData initData)
        {
            Context context = Context.Instance;
            _combatManager = context.Get<ICombatManager>();
            _eventManager = context.Get<IEventManager>();
            _audioSource.outputAudioMixerGroup = context.Get<IAudioManager>().SoundEffectsMixerGroup;
            _priorityAudioSource.outputAudioMixerGroup = _audioSource.outputAudioMixerGroup;

            Id = initData.id;
            Tag = initData.tag;
            GroupId = initData.groupId;
            SetPosition(initData.x, initData.y);
            // Made after the person is placed at its spawn point.
            _interpolatedTransform = new InterpolatedTransform(transform);
            Turn(initData.direction);

            // Zeroing the counters keeps bans, invisibility, lost control or immortality from a
            // previous life from carrying over.
            _banMove = _banCast = _banHeal = _banUseItem = _banShield = _banHeavyHit = 0;
            _invisible = _controlOff = _immortal = 0;
            CanReborn = Shield = _moveRequested = false;
            _moveSpeedBonus = _effectVelocity = _walkVelocity = _deadTimer = 0;
            StateEffect = null;

            _hpMaxBase = _data.hpMax;
            _hpMultiplier = 1;
            _combatHpMultiplier = initData.combatHpMultiplier;
            // Current Hp scales with the combat multiplier but never exceeds HpMax. With data.hp
            // 100, data.hpMax 120 and multiplier 1.5, Hp becomes 150 out of 180.
            _hp = Mathf.Min(Mathf.RoundToInt(_data.hp * _combatHpMultiplier), HpMax);
            _furyMax = _data.furyMax;
            _fury = Mathf.Min(_data.fury, _furyMax);
            // Both armour values use the same multiplier. armorMax 40 and armor 30 at 0.5 give 15
            // out of 20.
            _armorMax = Mathf.RoundToInt(_data.armorMax * initData.combatArmorMultiplier);
            _armor = Mathf.Min(Mathf.RoundToInt(_data.armor * initData.combatArmorMultiplier), _armorMax);
            // An initData.damage of 0 means the asset's damage is used. The scale multiplies both
            // multipliers, so 1.2 and 1.5 give 1.8.
            _damageBase = initData.damage != 0 ? initData.damage : _data.damage;
            _damageMultiplier = 1;
            _damageScale = initData.damageMultiplier * initData.combatDamageMultiplier;

            // Each spawn gets fresh copies: skills keep per-cast state and upgrades change them.
            foreach (Skill old in _skills)
            {
                // Copies from the previous spawn are destroyed before new ones are made from the
                // assets.
                Destroy(old);
            }
            _skills.Clear();
            _sideSkills.Clear();
            _currentSkill = null;
            foreach (Skill asset in _data.skills)
            {
                Skill copy = Instantiate(asset);
                // Instantiate renames the copy with a "(Clone)" suffix. GetSkill, CheckCanCast and
                // CastSkill match by name, so the asset's name is restored.
                copy.name = asset.name;
                _skills.Add(copy);
            }
            foreach (Skill skill in _skills)
            {
                skill.Init(context, this);
            }

            foreach (string skin in _data.defaultMixSkins)
            {
                View.SetMixSkin(skin);
            }
            AI.Init(Id);
            // ToStand moves the person out of NotInit, after which IsDead is false. This must come
            // before the effects below, because AttachEffect drops effects on a dead person unless
            // attachOnDead is set.
            ToStand();

            // GroupId is final here: the targets manager files the person under it.
            context.AddGameObject<IPerson>(this);
            context.AddGameObject<ICanInterpolte>(this);
            context.AddGameObject(AI);

            // Describes the person itself as the source of its innate and spawn effects.
            var ownAction = new ActionInfo
            {
                sourcePosition = Position.x,
                sourceId = Id,
                actionName = _data.name,
                groupId = GroupId
            };
            foreach (Effect effect in _data.effects)
            {
                AttachEffect(effect.Copy(-1), ownAction);
            }
            // Items come after the person's own effects: their upgrades look those up.
            _items.Clear();
            if (initData.items != null)
            {
                _items.AddRange(initData.items);
            }
            foreach (Item item in _items)
            {
                item.Attach(this);
            }
            if (initData.isSpawn)
            {
                // The spawn effect is attached last, after the innate effects and the items.
                AttachEffect(SpawnEffect.Create(_data.spawnTime, _data.spawnSpeed), ownAction);
            }
        }

        public void Process()
        {
            float deltaTime = _combatManager.FixedDeltaTime;
            // The view follows the combat time scale each step, so slowdowns reach the animations.
            View.TimeScale = _combatManager.TimeScale;

            Skill skill = _currentSkill;
            if (skill != null)
            {
                skill.Process(deltaTime);
                // A skill's Process may have cast another skill, as in a combo, and replaced
                // _currentSkill. The person is cleared only if the same skill is still current and
                // has stopped. It returns to Stand only from Cast, since the skill may have led to
                // an effect state or death.
                if (_currentSkill == skill && !skill.IsCast)
                {
                    _currentSkill = null;
                    if (State == PersonState.Cast)
                    {
                        ToStand();
                    }
                }
            }
            for (int i = 0; i < _sideSkills.Count; i++)
            {
                _sideSkills[i].Process(deltaTime);
            }
            // Ended side skills are removed after the loop, not inside it, so the index loop stays
            // valid.
            _sideSkills.RemoveAll(s => !s.IsCast);

            // Expiry ends an effect without removing it, so ended ones are dropped here.
            foreach (Effect effect in GetEffects())
            {
                if (!effect.IsEnd)
                {
                    effect.Process(deltaTime);
                }
            }
            _effects.RemoveAll(e => e.IsEnd);

            for (int i = 0; i < _items.Count; i++)
            {
                _items[i].Process(deltaTime);
            }

            // Walking lasts only while a move command comes every step.
            bool walk = _moveRequested && CanMove && (State == PersonState.Stand || State == PersonState.Move);
            _moveRequested = false;
            // Walk speed takes its sign from the facing; a Stand or Move person always has one or
            // the other.
            _walkVelocity = walk ? MoveSpeed * Direction.GetInt() : 0f;
            if (walk && State == PersonState.Stand)
            {
                State = PersonState.Move;
                View.SetAnimation(MoveAnimation, true);
            }
            else if (!walk && State == PersonState.Move)
            {
                ToStand();
            }

            // The timer runs only while Dead. Once it reaches deadTime, Clear returns the person
            // to NotInit.
            if (State == PersonState.Dead && (_deadTimer += deltaTime) >= _data.deadTime)
            {
                Clear();
            }
        }

        /// <summary>
        /// A command the person cannot carry out now is ignored; a dropped cast calls its
        /// onInterrupt.
        /// </summary>
        public void ExecuteCommand(PersonCommand command)
        {
            if (!command.IsCanExecute(this))
            {
                (command as CastCommand)?.onInterrupt?.Invoke();
                return;
            }

            switch (command)
            {
                case MoveCommand move:
                    Move(move.direction);
                    break;
                case LookAtCommand lookAt:
                    // Turn reverses the facing. Otherwise the person faces the given x, and an x
                    // equal to its own gives Right.
                    Turn(lookAt.Turn ? Direction.Reverse()
                        : lookAt.PositionX < Position.x ? Direction.Left : Direction.Right);
                    break;
                case CastCommand cast:
                    if (!CastSkill(cast.SkillName, cast.Direction))
                    {
                        // A command that passed its own check can still fail CastSkill's
                        // CheckCanCast, for example on fury, so onInterrupt is called here too.
                        cast.onInterrupt?.Invoke();
                    }
                    break;
                case UseItemCommand useItem:
                    UseItem(useItem.ItemType);
                    break;
            }
        }

        public void Move(Direction direction)
        {
            // A turn needs CanTurn. If turning is blocked, the request counts only when the person
            // already faces that way, so pressing backwards then gives neither a turn nor a walk.
            if (direction != Direction && CanTurn)
            {
                Turn(direction);
            }
            _moveRequested = direction == Direction;
        }

        public void Turn(Direction direction)
        {
            Direction = direction;
            View.Direction = direction;
        }

        public void Stop()
        {
            // Stops walking at once, without waiting for the next Process.
            _moveRequested = false;
            _walkVelocity = 0;
            if (State == PersonState.Move)
            {
                ToStand();
            }
        }

        public bool IsMove()
        {
            return State == PersonState.Move;
        }

        public void SetPosition(float x, float y)
        {
            transform.position = new Vector3(x, y, transform.position.z);
        }

        /// <summary>
        /// The offset of this person's body edge from x (0 when x lies inside the body): positive
        /// when the person stands right of x with direction, else its size. returnAbsoluteIfZero
        /// gives the centre offset instead of 0, so its sign is kept.
        /// </summary>
        public float GetDistance(float x, bool direction = false, bool returnAbsoluteIfZero = false)
        {
            // Distance is measured from the body edge, half of _data.width from the centre. At x 5
            // with width 2 and a target x of 10, offset is -5 and distance is 4, or -4 with
            // direction. A target x of 5.5 gives 0, or 0.5 with returnAbsoluteIfZero.
            float offset = Position.x - x;
            float distance = Mathf.Max(Mathf.Abs(offset) - _data.width / 2f, 0f);
            if (distance == 0 && returnAbsoluteIfZero)
            {
                distance = Mathf.Abs(offset);
            }
            return direction ? distance * Mathf.Sign(offset) : distance;
        }

        /// <summary>
        /// The distance to x along the facing: positive ahead, negative behind.
        /// </summary>
        public float GetDistanceToward(float x, bool returnAbsoluteIfZero = false)
        {
            // GetDistance with direction is positive when x lies to the person's left. Negating it
            // and multiplying by the facing's sign measures along the facing.
            return -GetDistance(x, true, returnAbsoluteIfZero) * Direction.GetInt();
        }

        public List<Skill> GetSkills()
        {
            // The live list is returned, not a copy.
            return _skills;
        }

        public Skill GetSkill(string name)
        {
            return _skills.Find(s => s.name == name);
        }

        public CanCastResult CheckCanCast(int skillNumber)
        {
            // The control slot is mapped to an index into _skills. An index outside the list,
            // negative included, reports noFound.
            int index = _data.GetControl(skillNumber);
            return index >= 0 && index < _skills.Count
                ? CheckCanCast(_skills[index].name)
                : new CanCastResult { noFound = true };
        }

        public CanCastResult CheckCanCast(string name)
        {
            Skill skill = GetSkill(name);
            if (skill == null)
            {
                return new CanCastResult { noFound = true };
            }

            // personCanCast lets a busy person still cast instant skills; only state-changing
            // skills need the running one to be interruptible.
            return new CanCastResult
            {
                available = skill.IsAvailable && !skill.IsBan,
                noFury = _fury < skill.GetCostFury(),
                personCanCast = !IsDead() && CanCast && (!IsBusy() || !skill.IsChangeState),
                castCondition = skill.IsCastConditionTrue()
            };
        }

        /// <summary>
        /// A skill that changes state replaces the running one (told first, so a recast of itself
        /// counts as a combo) and holds the person in Cast; an instant skill runs beside it.
        /// </summary>
        public bool CastSkill(string skillName, Direction direction)
        {
            if (!CheckCanCast(skillName).Result)
            {
                return false;
            }

            Skill skill = GetSkill(skillName);
            // The instant skill is interrupted before casting, so a recast of one already running
            // restarts it. The same skill may then appear twice in _sideSkills.
            if (!skill.IsChangeState)
            {
                skill.Interrupt();
                skill.Cast(direction);
                _sideSkills.Add(skill);
                return true;
            }

            Skill current = _currentSkill;
            // The old skill stops being current before OnCastSkill and Interrupt run, so nothing
            // they trigger sees it as the running skill.
            _currentSkill = null;
            if (current != null && current.IsCast)
            {
                current.OnCastSkill(skill);
                current.Interrupt();
            }
            // Casting ends any walk and turns the person to the cast direction without a CanTurn
            // check.
            _moveRequested = false;
            _walkVelocity = 0;
            Turn(direction);
            skill.Cast(direction);
            _currentSkill = skill;
            State = PersonState.Cast;
            return true;
        }

        public bool IsCastSkill(string skillName)
        {
            if (skillName == null)
            {
                // A null name asks whether any skill is casting, current or side; && binds before
                // ||.
                return _currentSkill != null && _currentSkill.IsCast || _sideSkills.Exists(s => s.IsCast);
            }
            Skill skill = GetSkill(skillName);
            return skill != null && skill.IsCast;
        }

        public List<Effect> GetEffects()
        {
            return new List<Effect>(_effects);
        }

        public Effect GetEffect(string name)
        {
            // Ended effects still waiting in the list are skipped.
            return _effects.Find(e => !e.IsEnd && e.Name == name);
        }

        public void AttachEffect(Effect effect, ActionInfo actionInfo)
        {
            // SourceInfo is set even on an effect that is then refused.
            effect.SourceInfo = actionInfo;
            if (IsDead() && !actionInfo.attachOnDead)
            {
                return;
            }
            actionInfo.actionType = ActionType.AttachEffect;
            // The effect is refused when the person is immortal to this attach and the effect
            // cannot attach on immortal, or when an existing effect cancels it; && binds before
            // ||.
            if (!effect.IsAttachOnImmortal && IsImmortal(actionInfo) || _effects.Exists(e => e.IsCancel(effect)))
            {
                return;
            }

            // The effect uses this callback to take itself out of _effects.
            effect.RemoveFromTargetAction = e => _effects.Remove(e);
            // Attach dispels same-named effects found in the list, so this one joins it afterwards.
            effect.Attach(this, _combatManager);
            _effects.Add(effect);
        }

        public void StartEffectState(IStateEffect effect)
        {
            // Dead and NotInit persons take no state.
            if (IsDead())
            {
                return;
            }
            // The running skill is interrupted, walking stops and the effect's animation replaces
            // the state animation. Side skills keep running.
            Skill current = _currentSkill;
            _currentSkill = null;
            current?.Interrupt();
            _moveRequested = false;
            _walkVelocity = 0;
            StateEffect = effect;
            State = PersonState.Effect;
            View.SetAnimation(effect.StateAnimation, effect.StateAnimationLoop);
        }

        public void EndEffectState(IStateEffect effect)
        {
            // Only the effect holding the state can end it, so an older state effect ending after
            // a newer one took over changes nothing.
            if (StateEffect != effect)
            {
                return;
            }
            StateEffect = null;
            if (State == PersonState.Effect)
            {
                ToStand();
            }
        }

        public void SetImmortal(bool immortal)
        {
            // Count treats false as a ban, so SetImmortal(true) adds one immortality and
            // SetImmortal(false) lifts one.
            Count(ref _immortal, !immortal);
        }

        /// <summary>
        /// Returns whether the hit landed. A shield blocks hits from the front, effects' armour
        /// and then the armour pool soak up damage before Hp. At 0 Hp a person that CanReborn stays
        /// alive for its CanRebornEffect.
        /// </summary>
        public bool ApplyDamage(int value, ActionInfo actionInfo)
        {
            // The action type is set before IsImmortal, so effects can tell a damage check from an
            // attach check.
            actionInfo.actionType = ActionType.ApplyDamage;
            if (IsDead() || IsImmortal(actionInfo))
            {
                return false;
            }

            // Computed once and used for both the shield and the choice of death animation.
            bool front = IsFront(actionInfo.sourcePosition);
            // Undirected hits pass the shield, and so do hits from behind. A blocked hit counts as
            // not landed and triggers no hit event.
            if (Shield && CanShield && front && !actionInfo.undirected)
            {
                AttachEffect(ShieldHitEffect.Create(_data.shieldTime), actionInfo);
                return false;
            }

            int damage = value;
            foreach (Effect effect in _effects)
            {
                // Each effect absorbs at most the damage still left, so damage never goes below 0.
                // A hit of 30 with 5 absorbed and 10 armour gives armorDamage 10 and hpDamage
                // min(Hp, 15), and the event reports 25.
                damage -= Mathf.Min(effect.GetArmor(damage, actionInfo), damage);
            }
            int armorDamage = Mathf.Min(_armor, damage);
            int hpDamage = Mathf.Min(_hp, damage - armorDamage);
            _armor -= armorDamage;
            _hp -= hpDamage;

            _eventManager.TriggerEvent(new PersonHitEventData
            {
                personId = Id,
                personGroupId = GroupId,
                damage = armorDamage + hpDamage,
                actionSourceName = actionInfo.sourceId,
                actionName = actionInfo.actionName
            });
            PlayOneShotSound(GetRandom(_data.hitSounds));

            if (IsDead())
            {
                return true;
            }
            // At 0 Hp a person with CanReborn is neither killed nor made to flinch.
            if (_hp == 0)
            {
                if (!CanReborn)
                {
                    Dead(front);
                }
            }
            else if ((!_data.heavy || actionInfo.heavy) && CanHeavyHit && !IsBusy())
            {
                AttachEffect(HitEffect.Create(_data.hitTime), actionInfo);
            }
            else if (_data.heavy && !string.IsNullOrEmpty(_data.heavyAnimation))
            {
                View.SetAnimation(_data.heavyAnimation, false, HeavyAnimationTrack);
            }
            return true;
        }

        public void ApplyHeal(int value, ActionInfo actionInfo)
        {
            // Heals are ignored on a dead person or under a heal ban, and ChangeHp clamps the
            // result to 0..HpMax.
            if (!IsDead() && CanHeal)
            {
                ChangeHp(value);
            }
        }

        public void Dead(bool front = false)
        {
            // Repeated calls do nothing, so the death event fires only once per life.
            if (IsDead())
            {
                return;
            }

            _hp = 0;
            InterruptSkills();
            _moveRequested = false;
            _walkVelocity = 0;
            StateEffect = null;
            State = PersonState.Dead;
            _deadTimer = 0;
            // front selects the front or back death animations. With none configured, GetRandom
            // gives null and the current animation stays.
            string animation = GetRandom(front ? _data.frontDeathAnimations : _data.backDeathAnimations);
            if (animation != null)
            {
                View.SetAnimation(animation);
            }
            PlayOneShotSound(GetRandom(_data.deadSounds));
            _eventManager.TriggerEvent(new PersonDeadEventData
            {
                personId = Id,
                personGroupId = GroupId,
                killScore = _data.killScore
            });
        }

        /// <summary>
        /// Kills whatever the immortality; with CanReborn the person only drops to 0 Hp.
        /// </summary>
        public void Suicide()
        {
            if (IsDead())
            {
                return;
            }
            _hp = 0;
            if (!CanReborn)
            {
                Dead(true);
            }
        }

        public bool IsDead()
        {
            // NotInit counts as dead, so a person before Init or after Clear ignores damage,
            // heals, effects, casts and items.
            return State == PersonState.Dead || State == PersonState.NotInit;
        }

        /// <summary>
        /// Stops everything the person runs and leaves it NotInit; GroupId stays for the
        /// unregistering.
        /// </summary>
        public void Clear()
        {
            // Skills stop first. Effects are then dispelled over a copy, since a dispel may remove
            // itself from _effects, and the list is emptied for any that stay. Items are detached
            // last.
            InterruptSkills();
            foreach (Effect effect in GetEffects())
            {
                effect.Dispel();
            }
            _effects.Clear();
            foreach (Item item in _items)
            {
                item.Detach();
            }
            _items.Clear();
            Stop();
            StateEffect = null;
            State = PersonState.NotInit;
        }

        /// <summary>
        /// Moves the person to a new start point and stops its skill and walk; Hp, effects and
        /// items stay.
        /// </summary>
        public void ToSetup(float x, int groupId, Direction direction = Direction.Right)
        {
            Skill current = _currentSkill;
            _currentSkill = null;
            current?.Interrupt();
            if (State == PersonState.Cast)
            {
                ToStand();
            }
            Stop();
            SetPosition(x, Position.y);
            Turn(direction);
            // Registration is filed under GroupId, so a new group means removing under the old one
            // and adding again under the new.
            if (groupId != GroupId)
            {
                Context.Instance.RemoveGameObject<IPerson>(this);
                GroupId = groupId;
                Context.Instance.AddGameObject<IPerson>(this);
            }
            AI.ToSetup();
        }

        public void UseItem(ItemType type)
        {
            Item item = GetItem(type);
            // The item must exist, have uses left and allow use by this person; a refused use
            // raises no event.
            if (IsDead() || !CanUseItem || item == null || item.CanUseNumber <= 0 || !item.Data.CanUse(this))
            {
                return;
            }
            item.Use();
            _eventManager.TriggerEvent(new ItemUsedEvent { itemType = type, itemName = item.ItemName });
        }

        public Item GetItem(ItemType type)
        {
            return _items.Find(i => i.Data.Type == type);
        }

        public void ChangeDamage(float value)
        {
            _damageBase += value;
        }

        public void ChangeDamageMultiplier(float value)
        {
            _damageMultiplier += value;
        }

        public void ChangeHp(int value)
        {
            // Clamps to 0..HpMax, so ChangeHp(0) only pulls Hp back under a lowered maximum.
            _hp = Mathf.Clamp(_hp + value, 0, HpMax);
        }

        public void ChangeHpMax(int value, bool changeCurrent = false)
        {
            // With changeCurrent, Hp rises by the real change in HpMax: 100 to 120 adds 20 Hp.
            // Without it, Hp is only clamped.
            int old = HpMax;
            _hpMaxBase += value;
            ChangeHp(changeCurrent ? HpMax - old : 0);
        }

        public void ChangeHpMultiplier(float value)
        {
            // Hp is clamped to the new maximum but never raised by a multiplier change.
            _hpMultiplier += value;
            ChangeHp(0);
        }

        public void ChangeFury(int value)
        {
            _fury = Mathf.Clamp(_fury + value, 0, _furyMax);
        }

        public void ChangeFuryMax(int value)
        {
            _furyMax += value;
            ChangeFury(0);
        }

        public void ChangeArmor(int value)
        {
            _armor = Mathf.Clamp(_armor + value, 0, _armorMax);
        }

        public void ChangeArmorMax(int value, bool changeCurrent = false)
        {
            _armorMax += value;
            // With changeCurrent the current armour gains the same amount, still clamped to the
            // new maximum.
            ChangeArmor(changeCurrent ? value : 0);
        }

        public void ChangeMoveSpeed(float value)
        {
            _moveSpeedBonus += value;
        }

        public void ChangeEffectVelocity(float value)
        {
            _effectVelocity += value;
        }

        /// <summary>
        /// Priority sounds (e.g. combo cries) use a second source, so other sounds do not cut them.
        /// </summary>
        public void PlaySound(AudioClip clip, float delay = 0f, bool priority = false, bool loop = false)
        {
            // Setting clip and calling PlayDelayed replaces whatever the chosen source was
            // playing. One-shot sounds play over it on the normal source.
            AudioSource source = priority ? _priorityAudioSource : _audioSource;
            source.clip = clip;
            source.loop = loop;
            source.PlayDelayed(delay);
        }

        public void PlayOneShotSound(AudioClip clip)
        {
            if (clip != null)
            {
                _audioSource.PlayOneShot(clip);
            }
        }

        void ICanInterpolte.SaveState()
        {
            _interpolatedTransform.SaveState();
        }

        void ICanInterpolte.Interpolate(float interpolationFactor)
        {
            _interpolatedTransform.Interpolate(interpolationFactor);
        }

        void ICanInterpolte.ReturnNormalState()
        {
            _interpolatedTransform.ReturnNormalState();
        }

        private void ToStand()
        {
            State = PersonState.Stand;
            View.SetAnimation(StandAnimation, true);
        }

        private void InterruptSkills()
        {
            Skill current = _currentSkill;
            _currentSkill = null;
            current?.Interrupt();
            // Iterates a copy because interrupting may change _sideSkills.
            foreach (Skill skill in _sideSkills.ToArray())
            {
                skill.Interrupt();
            }
            _sideSkills.Clear();
        }

        /// <summary>
        /// Held by a running skill that cannot be interrupted yet.
        /// </summary>
        private bool IsBusy()
        {
            return _currentSkill != null && _currentSkill.IsCast && !_currentSkill.IsInterruptible;
        }

        private bool IsImmortal(ActionInfo actionInfo)
        {
            return _immortal > 0 || _effects.Exists(e => e.IsImmortal(actionInfo));
        }

        /// <summary>
        /// The faced side, its own x included, as CanShieldEffect counts it.
        /// </summary>
        private bool IsFront(float x)
        {
            return Direction == Direction.Right ? x >= Position.x : x <= Position.x;
        }

        private static T GetRandom<T>(T[] values) where T : class
        {
            // Gives null for a null or empty array; Random.Range with int bounds excludes the
            // upper one.
            return values.IsNullOrEmpty() ? null : values[Random.Range(0, values.Length)];
        }

        /// <summary>
        /// false adds a ban and true lifts one; never below none.
        /// </summary>
        private static void Count(ref int bans, bool value)
        {
            // false adds one ban and true lifts one, never below 0. Two falses then one true leave
            // 1, so the flag stays off.
            bans = Mathf.Max(bans + (value ? -1 : 1), 0);
        }
    }
}
