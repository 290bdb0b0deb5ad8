/*
 * Lists the states a person can be in, including NotInit; Serializable lets Unity store the value.
 */
using System;

namespace TorvaRio.DeadlyRage.Combat
{
    [Serializable]
    public enum PersonState
    {
        Stand,
        Move,
        Dead,
        Cast,
        Effect,
        NotInit
    }
}
