using System;
using System.Collections.Generic;
using Spine.Unity;
using TorvaRio;
using TorvaRio.DeadlyRage;
using TorvaRio.DeadlyRage.Combat;
using TorvaRio.DeadlyRage.Effects;
using TorvaRio.DeadlyRage.Items;
using TorvaRio.DeadlyRage.Skills;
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
        private readonly Fight _fight = new Fight().FromMap("Level2");

        public void Dispose() => _fight.Dispose();

        private IPerson Spawn(string data, float x, int group, Direction direction = Direction.Right)
        {
            IPerson person = Context.Instance.Get<ICombatManager>().Spawn(_fight.Host.Game.Content.Find<PersonData>(data),
                new PersonInitData(string.Empty) { x = x, groupId = group, direction = direction });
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

        // Damage: a shield blocks from the front only; effect armour, then the armour pool soak before hp.
        [Fact]
        public void ShieldBlocksFromTheFrontAndArmourSoaksBeforeHp()
        {
            IPerson raider = Spawn("Raider", 20, 2);
            raider.Shield = true;
            Assert.False(raider.ApplyDamage(10, From(21)));
            Assert.Equal(raider.HpMax, raider.Hp);
            Assert.NotNull(raider.GetEffect("ShieldHitEffect"));
            Assert.True(raider.ApplyDamage(10, From(19)));
            Assert.Equal(raider.HpMax - 10, raider.Hp);

            IPerson chief = Spawn("Chief", 24, 2);
            var hits = Listen<PersonHitEventData>();
            chief.AttachEffect(ScriptableObject.CreateInstance<ArmorEffect>().Set("duration", -1f).Set("value", 5), From(25));
            Assert.True(chief.ApplyDamage(50, From(25)));
            Assert.Equal(0, chief.Armor);
            Assert.Equal(chief.HpMax - (50 - 5 - chief.ArmorMax), chief.Hp);
            Assert.Equal(45, Assert.Single(hits).damage);
        }

        // Immortality, by the person's counter and by an effect, turns damage away.
        [Fact]
        public void ImmortalityTurnsDamageAway()
        {
            IPerson raider = Spawn("Raider", 20, 2);
            raider.SetImmortal(true);
            Assert.False(raider.ApplyDamage(10, From(21)));
            raider.SetImmortal(false);
            raider.AttachEffect(_fight.Host.Game.Content.Find<ImmortalEffect>("RageImmortal").Copy(-1), From(20));
            Assert.False(raider.ApplyDamage(10, From(21)));
            Assert.Equal(raider.HpMax, raider.Hp);
            raider.GetEffect("RageImmortal").Dispel();
            Assert.True(raider.ApplyDamage(10, From(21)));
            Assert.Equal(raider.HpMax - 10, raider.Hp);
        }

        // An effect that cancels another keeps it off; the hit still lands.
        [Fact]
        public void CancellingEffectRefusesTheHitEffect()
        {
            IPerson raider = Spawn("Raider", 20, 2);
            raider.AttachEffect(ScriptableObject.CreateInstance<CancelEffect>().Set("duration", -1f).Set("cancelEffects", new[] { "HitEffect" }), From(20));
            Assert.True(raider.ApplyDamage(10, From(21)));
            Assert.Null(raider.GetEffect("HitEffect"));
            Assert.Equal(PersonState.Stand, raider.State);
            Assert.True(raider.CheckCanCast("RaiderStrike").Result);
        }

        // A hit's effect holds the person, then ends on time: dropped, the state and casting back.
        [Fact]
        public void HitEffectEndsOnTime()
        {
            IPerson raider = Spawn("Raider", 20, 2);
            raider.ApplyDamage(10, From(21));
            Assert.Equal(PersonState.Effect, raider.State);
            Assert.False(raider.CanCast);
            _fight.Do("wait 0.5");
            Assert.DoesNotContain(raider.GetEffects(), e => e.Name == "HitEffect");
            Assert.Equal(PersonState.Stand, raider.State);
            Assert.True(raider.CanCast);
        }

        // A cast holds the person in Cast, its hit lands on the enemy in front and earns fury.
        [Fact]
        public void SkillCastHitsTheEnemyInFront()
        {
            IPerson knight = Spawn("KnightPerson", 20, 2), raider = Spawn("Raider", 21, 3, Direction.Left);
            var hits = Listen<PersonSkillHitEventData>();
            int fury = knight.Fury;
            Assert.True(knight.CastSkill("KnightSlash", Direction.Right));
            Assert.Equal(PersonState.Cast, knight.State);
            _fight.Do("wait 0.3");
            Assert.True(raider.Hp < raider.HpMax);
            Assert.Equal(fury + 10, knight.Fury);
            Assert.Equal("KnightSlash", Assert.Single(hits).skillName);
        }

        // A recast interrupts the combo strike (OnInterrupt moves the combo on); a natural end finishes it (OnInterrupt
        // starts the combo over).
        [Fact]
        public void InterruptAndNaturalEndBothRunOnInterrupt()
        {
            IPerson knight = Spawn("KnightPerson", 20, 2);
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
            IPerson knight = Spawn("KnightPerson", 20, 2);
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
            IPerson raider = Spawn("Raider", 20, 2);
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

        // A potion is refused at full hp; used, it heals and one fewer is left, and the HUD shows it.
        [Fact]
        public void PotionCountDropsAfterUse()
        {
            IPerson player = _fight.Person("Player");
            Item potion = player.GetItem(ItemType.Potion);
            var used = Listen<ItemUsedEvent>();
            player.UseItem(ItemType.Potion);
            Assert.Equal(2, potion.CanUseNumber);
            player.ChangeHp(-100);
            int hp = player.Hp;
            player.UseItem(ItemType.Potion);
            Assert.Equal(1, potion.CanUseNumber);
            Assert.True(player.Hp > hp);
            Assert.Equal("HealthPotion", Assert.Single(used).itemName);
            _fight.Do("wait 0.1");
            Assert.Contains("Number: \"1\"", _fight.Screen());
        }
    }
}
