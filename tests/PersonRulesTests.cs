using System;
using System.Collections.Generic;
using Spine.Unity;
using Host;
using TorvaRio;
using TorvaRio.BehaviourTree;
using TorvaRio.DeadlyRage;
using TorvaRio.DeadlyRage.AI;
using TorvaRio.DeadlyRage.Combat;
using TorvaRio.DeadlyRage.Effects;
using TorvaRio.DeadlyRage.Skills;
using TorvaRio.Utilities;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The fighter's rules on persons the combat manager spawns into Level2's fight while its cut scene runs (no
    /// raiders yet), their AI held still.
    /// </summary>
    public class PersonRulesTests : IDisposable
    {
        private readonly HostFixture _fight = new HostFixture().FromMap("Level2");

        public void Dispose() => _fight.Dispose();

        // An enemy of the hero (group 2) unless another group is given, facing right; an empty id is made up.
        private IPerson Spawn(string data, float x, int groupId = 2, string id = "")
        {
            IPerson person = Context.Instance.Get<ICombatManager>().Spawn(_fight.Game.Content.Find<PersonData>(data),
                new PersonInitData(id) { x = x, groupId = groupId, direction = Direction.Right });
            person.AI.Active = false;
            return person;
        }

        private static ActionInfo From(float x) => new ActionInfo { sourcePosition = x, sourceId = "Test", groupId = 3 };

        private static string Animation(IPerson person) =>
            person.View.GetComponent<SkeletonAnimation>().AnimationState.GetCurrent(0)?.Animation.Name;

        private List<T> Listen<T>() where T : struct
        {
            var heard = new List<T>();
            Context.Instance.Get<IEventManager>().AddListener<T>(heard.Add);
            return heard;
        }

        // Damage: a shield blocks from the front only; effect armour, then the armour pool soak before hp; immortality, by the
        // person's counter and by an effect, turns damage away.
        [Fact]
        public void ShieldArmourAndImmortalityStandBeforeHp()
        {
            IPerson raider = Spawn("Raider", 20);
            raider.Shield = true;
            Assert.False(raider.ApplyDamage(10, From(21)));
            Assert.Equal(raider.HpMax, raider.Hp);
            Assert.NotNull(raider.GetEffect("ShieldHitEffect"));
            Assert.True(raider.ApplyDamage(10, From(19)));
            Assert.Equal(raider.HpMax - 10, raider.Hp);

            IPerson chief = Spawn("Chief", 24);
            var hits = Listen<PersonHitEventData>();
            chief.AttachEffect(ScriptableObject.CreateInstance<ArmorEffect>().Set("duration", -1f).Set("value", 5), From(25));
            Assert.True(chief.ApplyDamage(50, From(25)));
            Assert.Equal(0, chief.Armor);
            Assert.Equal(chief.HpMax - (50 - 5 - chief.ArmorMax), chief.Hp);
            Assert.Equal(45, Assert.Single(hits).damage);

            IPerson guard = Spawn("Raider", 28);
            guard.SetImmortal(true);
            Assert.False(guard.ApplyDamage(10, From(29)));
            guard.SetImmortal(false);
            guard.AttachEffect(_fight.Game.Content.Find<ImmortalEffect>("RageImmortal").Copy(-1), From(28));
            Assert.False(guard.ApplyDamage(10, From(29)));
            Assert.Equal(guard.HpMax, guard.Hp);
            guard.GetEffect("RageImmortal").Dispel();
            Assert.True(guard.ApplyDamage(10, From(29)));
            Assert.Equal(guard.HpMax - 10, guard.Hp);
        }

        // A hit's effect holds the person, then ends on time: dropped, the state and casting back. An effect that cancels
        // it keeps it off; the hit still lands.
        [Fact]
        public void HitEffectEndsOnTimeUnlessCancelled()
        {
            IPerson raider = Spawn("Raider", 20);
            raider.ApplyDamage(10, From(21));
            Assert.Equal(PersonState.Effect, raider.State);
            Assert.False(raider.CanCast);
            _fight.Do("wait 0.5");
            Assert.DoesNotContain(raider.GetEffects(), e => e.Name == "HitEffect");
            Assert.Equal(PersonState.Stand, raider.State);
            Assert.True(raider.CanCast);

            raider.AttachEffect(ScriptableObject.CreateInstance<CancelEffect>().Set("duration", -1f).Set("cancelEffects", new[] { "HitEffect" }), From(20));
            Assert.True(raider.ApplyDamage(10, From(21)));
            Assert.Null(raider.GetEffect("HitEffect"));
            Assert.Equal(PersonState.Stand, raider.State);
            Assert.True(raider.CheckCanCast("RaiderStrike").Result);
        }

        // A recast interrupts the combo strike (OnInterrupt moves the combo on); a natural end finishes it (OnInterrupt
        // starts the combo over).
        [Fact]
        public void InterruptAndNaturalEndBothRunOnInterrupt()
        {
            IPerson knight = Spawn("KnightPerson", 20);
            Skill slash = knight.GetSkill("KnightSlash");
            int interrupts = 0, ends = 0;
            slash.OnInterruptEvent += () => interrupts++;
            slash.OnEndEvent += () => ends++;
            knight.CastSkill("KnightSlash", Direction.Right);
            _fight.Do("wait 0.4");
            Assert.Equal("attack_1", Animation(knight));
            knight.CastSkill("KnightSlash", Direction.Right);
            _fight.Do("wait 0.1");
            Assert.Equal(1, interrupts);
            Assert.Equal("attack_2", Animation(knight));
            _fight.Do("wait 1");
            Assert.Equal(1, ends);
            Assert.False(knight.IsCastSkill(null));
            Assert.Equal(PersonState.Stand, knight.State);
            knight.CastSkill("KnightSlash", Direction.Right);
            _fight.Do("wait 0.1");
            Assert.Equal("attack_1", Animation(knight));
        }

        // CheckCanCast refuses without fury, for a banned skill, and while a fresh cast cannot be interrupted.
        [Fact]
        public void CheckCanCastRefusals()
        {
            IPerson knight = Spawn("KnightPerson", 20);
            CanCastResult strike = knight.CheckCanCast("KnightStrike");
            Assert.True(strike.noFury);
            Assert.False(knight.CastSkill("KnightStrike", Direction.Right));
            knight.GetSkill("KnightBash").IsBan = true;
            Assert.False(knight.CheckCanCast("KnightBash").available);
            knight.GetSkill("KnightBash").IsBan = false;
            knight.CastSkill("KnightSlash", Direction.Right);
            _fight.Do("wait 0.1");
            Assert.False(knight.CheckCanCast("KnightSlash").personCanCast);
            _fight.Do("wait 0.3");
            Assert.True(knight.CheckCanCast("KnightSlash").Result);
        }

        // Death: the dead event with the kill score, the death animation, then NotInit and off the field after deadTime.
        [Fact]
        public void DeathSendsTheKillEventAndClearsLater()
        {
            IPerson raider = Spawn("Raider", 20);
            var deaths = Listen<PersonDeadEventData>();
            Assert.True(raider.ApplyDamage(1000, From(21)));
            Assert.Equal(PersonState.Dead, raider.State);
            Assert.Equal("death", Animation(raider));
            PersonDeadEventData death = Assert.Single(deaths);
            Assert.Equal((raider.Id, 10f), (death.personId, death.killScore));
            Assert.False(raider.ApplyDamage(10, From(21)));
            _fight.Do("wait 2.5");
            Assert.Equal(PersonState.NotInit, raider.State);
            Assert.Null(_fight.Person(raider.Id));
        }

        // Effects that end take back what they did: a brave effect its damage bonus (also one raised while it held), a root
        // area its roots (also when it ends before it lets go). A spawn without a speed curve, and a root area put on a
        // person (no area), run through.
        [Fact]
        public void EffectsThatEndTakeBackWhatTheyDid()
        {
            IPerson raider = Spawn("Raider", 20);
            float damage = raider.Damage;
            var brave = ScriptableObject.CreateInstance<BraveEffect>().Set("duration", -1f).Set("aiStateName", "Idle").Set("modifierDamageMultiplier", 0.5f);
            raider.AttachEffect(brave, From(20));
            brave.ChangeModifierDamageMultiplier(0.5f);
            brave.Dispel();
            Assert.Equal(damage, raider.Damage);

            raider.AttachEffect(SpawnEffect.Create(0.5f), From(20));
            _fight.Do("wait 1");
            Assert.Equal(PersonState.Stand, raider.State);

            EffectContainer area = EffectContainer.Create("RootArea", new Vector2(20, 0));
            area.AttachEffect(RootAreaEffect.Create(0.5f, 0.1f, 2f, 3f, RootEffect.Create(-1, null), null), From(19));
            _fight.Do("wait 0.3");
            Assert.NotNull(raider.GetEffect("RootEffect"));
            _fight.Do("wait 0.5");
            Assert.Null(raider.GetEffect("RootEffect"));

            raider.AttachEffect(RootAreaEffect.Create(1f, 0.1f, 2f, 3f, RootEffect.Create(-1, null), null), From(19));
            Assert.DoesNotContain("Exception", _fight.Do("wait 0.5"));
        }

        // The rage's unlimited shield goes when the rage is cut short before its blow; an upgrade's shield time keeps it on
        // past the rage's end.
        [Fact]
        public void RageShieldEndsWithTheRageUnlessAnUpgradeTimesIt()
        {
            IPerson knight = Spawn("KnightPerson", 20);
            knight.ChangeFury(100);
            Assert.True(knight.CastSkill("KnightRage", Direction.Right));
            _fight.Do("wait 0.2");
            knight.GetSkill("KnightRage").Interrupt();
            Assert.Null(knight.GetEffect("RageImmortal"));

            knight.AttachEffect(ScriptableObject.CreateInstance<PlayerSkill5Upgrade>().Set("duration", -1f)
                .Set("skillName", knight.GetSkill("KnightRage")).Set("modifierImmortalEffectDuration", 2f), From(20));
            knight.ChangeFury(100);
            Assert.True(knight.CastSkill("KnightRage", Direction.Right));
            _fight.Do("wait 2");
            Assert.NotNull(knight.GetEffect("RageImmortal"));
        }

        // A restoration cut short while walking to its companion still comes to its heal when cast again in the same frame
        // where it can't walk; the dead ally in its reach (waiting to be reborn), not the companion, is the one it revives.
        [Fact]
        public void RestorationRevivesTheDeadAllyAfterAnInterruptedWalk()
        {
            IPerson caster = Spawn("Raider", 1, 0);
            Spawn("Raider", 8, 0, "Companion");
            var restoration = ScriptableObject.CreateInstance<Player3Skill2>().Set("_personName", "Companion").Set("_moveSpeed", 2f)
                .Set("_moveAnimationNames", new[] { "move" }).Set("_stopRange", 1f).Set("_impactTime", 0.2f).Set("_impactRange", 3f)
                .Set("_duration", 0.5f).Set("_heal", 10);
            IPerson fallen = Spawn("Raider", 2, 0);
            fallen.AttachEffect(_fight.Game.Content.Find<Effect>("SoulWard").Copy(-1), From(2));
            fallen.ApplyDamage(1000, From(3));
            _fight.Do("wait 0.1");
            var revivals = Listen<PersonRebornEventData>();

            restoration.Init(Context.Instance, caster);
            restoration.Cast(Direction.Right);
            restoration.Process(0.1f);
            restoration.Process(0.1f);
            restoration.Interrupt();
            caster.CanMove = false;
            restoration.Cast(Direction.Right);
            for (int i = 0; i < 10; i++) restoration.Process(0.1f);
            Assert.False(restoration.IsCast);
            Assert.Equal(fallen.Id, Assert.Single(revivals).personId);
        }

        // An AI's distance check counts nobody found behind it as far away.
        [Fact]
        public void DistanceToNobodyBehindIsFarAway()
        {
            IPerson raider = Spawn("Raider", 30);
            BehaviourTreeData tree = Kit.Tree("Check");
            var check = Kit.Node<IsDistance>(tree, null, ("_targetType", BehaviorAITargetType.Enemy), ("_distance", -3f), ("_compareType", CompareType.More));
            tree.Init(raider.AI, Context.Instance);
            tree.FixedUpdate();
            Assert.Equal(StatusType.Success, check.Status.type);
        }

        // A potion is refused at full hp (drinking one is the hero's job in CombatJobTests).
        [Fact]
        public void PotionIsRefusedAtFullHp()
        {
            IPerson player = _fight.Person("Player");
            player.UseItem(ItemType.Potion);
            Assert.Equal(2, player.GetItem(ItemType.Potion).CanUseNumber);
        }
    }
}
