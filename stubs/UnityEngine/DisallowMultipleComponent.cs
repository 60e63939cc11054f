// Stand-in for UnityEngine (outside code): an editor rule that a GameObject holds one of this component.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DisallowMultipleComponent : Attribute
    {
    }
}
