// Stand-in for UnityEngine.UnityException (Unity engine): the error Unity throws, e.g. for a child index out of bounds.
using System;

namespace UnityEngine
{
    public class UnityException : Exception
    {
        public UnityException(string message) : base(message)
        {
        }
    }
}
