/*
 * Declares what combat code needs from any fighter: an id, Unity scene handles, a per-tick Process
 * and a command entry point, movement and facing, hp, fury and armor pools with change methods,
 * damage and heal intake tagged with an ActionInfo, skills, timed effects, items, sounds and an AI
 * handle. GroupId and Tag place the person in the groups and tags that ITargetsManager queries
 * take as arguments.
 */
using UnityEngine;
using TorvaRio.DeadlyRage.Effects;
using TorvaRio.DeadlyRage.Skills;
using TorvaRio.DeadlyRage.Items;
using System.Collections.Generic;
using TorvaRio.DeadlyRage.Managers;

namespace TorvaRio.DeadlyRage.Combat
{
    /// <summary>
    /// Any holder of this interface can set the seven permission flags CanMove, CanHeal,
    /// CanUseItem, CanReborn, CanCast, CanShield and CanHeavyHit, as well as Shield, while BanMove
    /// and CanTurn are read-only.
    /// </summary>
    public interface IPerson
    {
        string Id { get; }
        PersonData Data { get; }
        Transform Transform { get; }
        GameObject GameObject { get; }

        void ExecuteCommand(PersonCommand command);
        void Process();
        void Init(PersonInitData initData);
        void SetPosition(float x, float y);
        void SetImmortal(bool immortal);
        /// <summary>
        /// Distance is measured to an x coordinate only; y plays no part. direction signs the result
        /// (positive when the person stands right of x); returnAbsoluteIfZero gives the centre
        /// offset instead of 0 when x lies inside the body.
        /// </summary>
        float GetDistance(float x, bool direction = false, bool returnAbsoluteIfZero = false);
        /// <summary>
        /// Takes the same x and returnAbsoluteIfZero arguments as GetDistance, but has no direction
        /// flag.
        /// </summary>
        float GetDistanceToward(float x, bool returnAbsoluteIfZero = false);

        Vector2 Position { get; }
        float Velocity { get; }
        float MoveSpeed { get; }
        PersonState State { get; }
        TorvaRio.DeadlyRage.Effects.IStateEffect StateEffect { get; }

        bool CanMove { get; set; }
        bool BanMove { get; }
        bool CanHeal { get; set; }
        bool CanUseItem { get; set; }

        float TimeScale { get; }
        Direction Direction { get; }
        bool CanReborn { get; set; }
        bool CanCast { get; set; }
        bool Shield { get; set; }
        bool CanShield { get; set; }
        bool CanHeavyHit { get; set; }
        bool CanTurn { get; }

        /// <summary>
        /// Each pool is an int with a read-only maximum beside it; Damage is the only float among
        /// these stats.
        /// </summary>
        int Hp { get; }
        int HpMax { get; }
        int Fury { get; }
        int FuryMax { get; }
        int Armor { get; }
        int ArmorMax { get; }
        float Damage { get; }
        PersonView View { get; }

        void ChangeDamage(float value);
        void ChangeDamageMultiplier(float value);
        void ChangeFuryMax(int value);
        void ChangeHp(int value);
        /// <summary>
        /// In both ChangeHpMax and ChangeArmorMax, changeCurrent defaults to false, so a call that
        /// leaves it out passes false.
        /// </summary>
        void ChangeHpMax(int value, bool changeCurrent = false);
        void ChangeHpMultiplier(float value);
        void ChangeArmor(int value);
        void ChangeArmorMax(int value, bool changeCurrent = false);
        void ChangeFury(int value);
        void ApplyHeal(int value, ActionInfo actionInfo);
        /// <summary>
        /// Unlike ApplyHeal, ApplyDamage returns a bool; both take an ActionInfo along with the
        /// amount.
        /// </summary>
        bool ApplyDamage(int value, ActionInfo actionInfo);
        void StartEffectState(Effects.IStateEffect effect);
        void EndEffectState(Effects.IStateEffect effect);
        /// <summary>
        /// A skill can be checked by index or by name, and the answer is a CanCastResult rather
        /// than a plain bool.
        /// </summary>
        CanCastResult CheckCanCast(int skillNumber);
        CanCastResult CheckCanCast(string name);
        bool CastSkill(string skillName, Direction direction);
        void Move(Direction direction);
        void Turn(Direction direction);
        void Stop();

        void UseItem(ItemType type);
        List<Skill> GetSkills();
        Skill GetSkill(string name);
        void ChangeMoveSpeed(float value);
        void ChangeEffectVelocity(float value);
        bool IsMove();
        bool IsDead();
        void Dead(bool front = false);
        bool IsCastSkill(string skillName);
        void Clear();
        void Suicide();

        List<Effect> GetEffects();
        Effect GetEffect(string name);
        void AttachEffect(Effect effect, ActionInfo actionInfo);
        bool Visible { get; set; }

        void PlaySound(AudioClip clip, float delay = 0f, bool priority = false, bool loop = false);
        void PlayOneShotSound(AudioClip clip);

        bool ControlOn { get; set; }
        int GroupId { get; }
        string Tag { get; set; }

        Item GetItem(ItemType type);
        /// <summary>
        /// Direction defaults to Right when the caller passes only a position and a group.
        /// </summary>
        void ToSetup(float x, int groupId, Direction direction = Direction.Right);
        PersonAI AI { get; }
    }
}
