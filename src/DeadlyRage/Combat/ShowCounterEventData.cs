/*
 * Describes a counter by int id and Sprite icon, with its value read through IInteger.
 */
using TorvaRio.Utilities;
using UnityEngine;

namespace TorvaRio.DeadlyRage.Combat
{
    public struct ShowCounterEventData
    {
        public int id;
        public Sprite icon;
        public IInteger value;
    }
}
