/*
 * Holds three Sprite icons for a skill; Serializable lets Unity assign them.
 */
using UnityEngine;
using System;

namespace TorvaRio.DeadlyRage.Skills
{
    [Serializable]
    public struct SkillUI
    {
        public Sprite icon;
        public Sprite jointIcon;
        public Sprite ultIcon;
    } 
}
