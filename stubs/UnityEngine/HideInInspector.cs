// Stand-in for UnityEngine.HideInInspector (Unity engine): an editor-only marker.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.All)]
    public sealed class HideInInspector : Attribute
    {
    }
}
