/*
 * Gives its target a second life. While it is attached the target is marked as able to be reborn,
 * and OnUpdate runs a four-phase state machine held in _phase. Phase 0 waits for hp to reach 0
 * while IsDead() is still false; it then dispels the other non-passive effects, locks, hides and
 * protects the target, and raises PersonCanRebornDead. Phase 1 waits for either the auto-reborn
 * timer or a PersonRebornEventData handled by OnNotify, which picks a revive (phase 2) or a final
 * death (phase 3). Phase 2 plays the revive animation and calls Reborn after rebornDuration, while
 * the Change and Set methods let CanRebornEffectUpgrade adjust the values.
 */
using System;
using UnityEngine;
using TorvaRio.DeadlyRage.Combat;
using TorvaRio.Utilities;

namespace TorvaRio.DeadlyRage.Effects
{
    [CreateAssetMenu(fileName = "CanRebornEffect", menuName = "Data/Effect/CanRebornEffect")]
    public class CanRebornEffect : Effect, IStateEffect
    {
        /// <summary>
        /// Seconds from the start of phase 2 until Reborn runs, measured from _startRebornTime.
        /// </summary>
        [SerializeField] private float rebornDuration;
        [SerializeField] private bool autoReborn;
        /// <summary>
        /// Seconds spent in phase 1 before an automatic revive starts, counted from _deadTime; used
        /// only when autoReborn is set.
        /// </summary>
        [SerializeField] private float autoRebornDuration;
        /// <summary>
        /// Automatic revives left, decremented each time phase 1 starts one. At 0 auto-revive
        /// stops; a negative value moves away from 0 when decremented, so it never stops.
        /// </summary>
        [SerializeField] private int autoRebornCount;
        /// <summary>
        /// Percentage of HpMax passed to GetPercentInt on revive; defaults to 100.
        /// </summary>
        [SerializeField] private float rebornHpPct = 100;
        [SerializeField] private float rebornFuryPct;
        [SerializeField] private Effect rebornBuff;
        [SerializeField] private float rebornBuffDuration;
        /// <summary>
        /// Radius around the target's x position in which enemies receive rebornDamagePct and
        /// rebornDebuff on revive.
        /// </summary>
        [SerializeField] private float impactRange;
        [SerializeField] private float rebornDamagePct;
        [SerializeField] private Effect rebornDebuff;
        [SerializeField] private float rebornDebuffDuration;
        /// <summary>
        /// Lower and upper bounds of the random power given to each debuff copy.
        /// </summary>
        [SerializeField, RangeValue] private Vector2 rebornDebuffPower;
        [SerializeField] private string additionalAnimation;
        [SerializeField] private AudioClip deadSound;

        /// <summary>
        /// The first animation name is the state animation while down; the second is set when phase
        /// 2 starts.
        /// </summary>
        public string StateAnimation => animationNames[0];
        public bool StateAnimationLoop => false;
        public EffectPersonState State => EffectPersonState.CanRebornDead;

        /// <summary>
        /// _totalTime when the target entered phase 1.
        /// </summary>
        private float _deadTime;
        /// <summary>
        /// _totalTime when phase 2 began; 0 marks phase 2 as not yet started, so the revive
        /// animation is set only once.
        /// </summary>
        private float _startRebornTime;
        /// <summary>
        /// 0 alive and watching, 1 down and waiting, 2 reviving, 3 final death.
        /// </summary>
        private int _phase;

        private IEventManager _eventManager;
        private ITargetsManager _targetsManager;

        /// <summary>
        /// False so the base class does not run animationNames itself; this effect uses them as its
        /// state and revive animations.
        /// </summary>
        public override bool IsStandardAnimation => false;

        protected override void OnAttach(Context context)
        {
            _eventManager = context.Get<IEventManager>();
            // Revive and kill requests arrive as events; the listener is removed again in
            // OnDetach.
            _eventManager.AddListener<PersonRebornEventData>(OnNotify);

            _targetsManager = context.Get<ITargetsManager>();

            _target.CanReborn = true;
        }

        protected override void OnDetach()
        {
            _eventManager.RemoveListener<PersonRebornEventData>(OnNotify);
            // Only a downed or reviving target carries the locks; in phase 0 nothing needs
            // undoing.
            if (_phase != 0)
            {
                RemoveEffect();
            }

            _target.CanReborn = false;
        }

        /// <summary>
        /// Reverses every restriction set on entering phase 1 and ends the state animation.
        /// </summary>
        private void RemoveEffect()
        {
            _target.EndEffectState(this);
            _target.CanMove = true;
            _target.CanCast = true;
            _target.Visible = true;
            _target.SetImmortal(false);
            _target.CanUseItem = true;
            _target.CanHeal = true;
        }

        protected override void OnUpdate(float deltaTime)
        {
            switch (_phase)
            {
                case 0:
                    // Hp at 0 while IsDead() still reports false is the moment the target falls
                    // into the can-reborn state.
                    if (!_target.IsDead() && _target.Hp == 0)
                    {
                        _deadTime = _totalTime;

                        var effects = _target.GetEffects();
                        // Passive effects and this effect survive; every other effect is ended so
                        // nothing keeps acting on the downed target.
                        foreach (var effect in effects)
                        {
                            if (!effect.IsPassive && effect != this)
                            {
                                effect.Dispel();
                            }
                        }

                        _target.StartEffectState(this);
                        _target.CanCast = false;
                        _target.Visible = false;
                        _target.CanMove = false;
                        _target.SetImmortal(true);
                        _target.CanUseItem = false;
                        _target.CanHeal = false;

                        if (deadSound != null)
                        {
                            _target.PlaySound(deadSound, 0f);
                        }

                        // Phase is set before the event fires, so a reply delivered while
                        // TriggerEvent runs already passes OnNotify's phase 1 check.
                        _phase = 1;

                        _eventManager.TriggerEvent(new PersonCanRebornDead
                        {
                            personId = _target.Id,
                        });
                    }

                    break;
                case 1:
                    // Example: autoRebornDuration 3 and a fall at _totalTime 10 start the revive
                    // on the first update at or after 13.
                    if (autoReborn && autoRebornCount != 0 && _totalTime - _deadTime >= autoRebornDuration)
                    {
                        autoRebornCount--;
                        _phase = 2;
                    }

                    break;
                case 2:
                    if (_startRebornTime == 0)
                    {
                        _startRebornTime = _totalTime;
                        _target.View.SetAnimation(animationNames[1]);
                    }

                    // Example: rebornDuration 1.2 with phase 2 starting at _totalTime 20 calls
                    // Reborn on the first update at or after 21.2.
                    if (_totalTime - _startRebornTime >= rebornDuration)
                    {
                        Reborn();
                    }

                    break;
                // Final death: the restrictions are lifted, revives are disabled and Dead(true)
                // kills the target.
                case 3:
                    _phase = 0;
                    RemoveEffect();
                    _target.CanReborn = false;
                    _target.Dead(true);
                    break;
            }
        }

        /// <summary>
        /// Resets the state machine to phase 0 first, so a later fall to 0 hp can start another
        /// cycle while CanReborn is still true.
        /// </summary>
        private void Reborn()
        {
            _phase = 0;
            _deadTime = 0;
            _startRebornTime = 0;

            RemoveEffect();

            // One source record, naming this effect as the action, is shared by the buff and by
            // every enemy hit.
            var action = new ActionInfo
            {
                sourcePosition = _target.Position.x,
                sourceId = _target.Id,
                actionName = name,
                groupId = _target.GroupId,
            };

            if (!string.IsNullOrEmpty(additionalAnimation))
            {
                _target.View.SetAnimation(additionalAnimation, false, animationTrack);
            }

            // Example: HpMax 500 and rebornHpPct 40 give ChangeHp whatever GetPercentInt returns
            // for 40 percent of 500.
            _target.ChangeHp(_target.HpMax.GetPercentInt(rebornHpPct));
            _target.ChangeFury(_target.FuryMax.GetPercentInt(rebornFuryPct));
            _target.ChangeArmor(_target.ArmorMax);

            if (rebornBuff != null)
            {
                // A fresh copy per revive; a rebornBuffDuration of 0 keeps the buff asset's own
                // duration.
                var buff = rebornBuff.Copy(rebornBuffDuration);
                _target.AttachEffect(buff, action);
            }

            // Once the last automatic revive is used, the target can no longer be reborn.
            if (autoReborn && autoRebornCount == 0)
            {
                _target.CanReborn = false;
            }

            // Enemies are looked up only when there is damage or a debuff to deliver.
            if (rebornDamagePct != 0 || rebornDebuff != null)
            {
                var enemies = _targetsManager.GetEnemiesInZone(action.sourcePosition, impactRange, action.groupId);
                foreach (var enemy in enemies)
                {
                    enemy.ApplyDamage(_target.Damage.GetPercentInt(rebornDamagePct), action);
                    if (rebornDebuff != null)
                    {
                        // Each enemy gets its own copy with its own random power from the range.
                        var debuff = rebornDebuff.Copy(rebornDebuffDuration, UnityEngine.Random.Range(rebornDebuffPower.x, rebornDebuffPower.y));
                        enemy.AttachEffect(debuff, action);
                    }
                }
            }
        }

        /// <summary>
        /// Reacts only to events for this target while it is down in phase 1; kill selects final
        /// death, anything else a revive.
        /// </summary>
        private void OnNotify(PersonRebornEventData data)
        {
            if (_phase != 1 || data.personId != _target.Id)
            {
                return;
            }

            if (data.kill)
            {
                _phase = 3;
            }
            else
            {
                _phase = 2;
            }
        }

        /// <summary>
        /// The numeric Change methods add to the current value, so repeated upgrades stack; the
        /// buff and debuff setters replace instead.
        /// </summary>
        public void ChangeRebornHpPct(float value)
        {
            rebornHpPct += value;
        }

        public void ChangeRebornFuryPct(float value)
        {
            rebornFuryPct += value;
        }

        public void ChangeRebornDamagePct(float value)
        {
            rebornDamagePct += value;
        }

        public void ChangeRebornBuff(Effect value)
        {
            rebornBuff = value;
        }

        public void ChangeRebornBuffDuration(float value)
        {
            rebornBuffDuration += value;
        }

        public void ChangeRebornDebuff(Effect value)
        {
            rebornDebuff = value;
        }

        public void ChangeRebornDebuffDuration(float value)
        {
            rebornDebuffDuration += value;
        }

        public void ChangeRebornDebuffPower(Vector2 value)
        {
            rebornDebuffPower += value;
        }

        public void SetAdditionalAnimation(string value)
        {
            // Null or empty input keeps the current additional animation.
            if (string.IsNullOrEmpty(value))
            {
                return;
            }

            additionalAnimation = value;
        }
    }
}
