/*
 * Marker attribute with no members, allowed at most once per field.
 */
using System;

namespace TorvaRio.BehaviourTree
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public class StorageVariableAttribute : Attribute
    {
    }
}
