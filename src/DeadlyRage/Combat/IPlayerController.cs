/*
 * Gates and drives player input: AllowAll opens all input, and the AllowOnly methods narrow it to
 * items, movement or one skill (optionally with a direction), each taking an Action callback.
 */
using System;
using TorvaRio.DeadlyRage.Skills;
using UnityEngine;

namespace TorvaRio.DeadlyRage.Combat
{
    public interface IPlayerController
    {
        void AllowAll();
        void AllowOnlyItem(Action action);
        void AllowOnlyMove(Action action);
        void AllowOnlySkill(Skill skill, Action action);
        void AllowOnlySkill(Skill skill, Direction direction, Action action);
        void SetActive(bool active);
        void SetCutScene(bool cutscene);
        void UsePotion();
        void UseUlt();
        void Move(Vector2 moveDirection);
    }
}
