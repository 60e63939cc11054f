// Stand-in for UnityEngine (outside code): thrown on use of a destroyed object.
using System;

namespace UnityEngine
{
    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message) { }
    }
}
