using System;
using UnityEngine;

namespace TorvaRio.DeadlyRage
{
    /// <summary>
    /// Marks a Vector2 field as a range, x the lower bound and y the upper, for the inspector.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class RangeValueAttribute : PropertyAttribute
    {
    }
}
