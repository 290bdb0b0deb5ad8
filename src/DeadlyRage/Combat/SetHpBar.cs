/*
 * Binds an hp bar of a given type to a person id and gives it a Sprite icon.
 */
using UnityEngine;

namespace TorvaRio.DeadlyRage.Combat
{
    public struct SetHpBar
    {
        public HpBarType type;
        public string personId;
        public Sprite icon;
    }
}
