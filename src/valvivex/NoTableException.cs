using System;

namespace valvivex
{
    /// <summary>
    /// Raised when an item looks up a database that is not registered to its ValvivexRoot.
    /// </summary>
    public class NoTableException : Exception
    {
        public NoTableException(string message) : base(message) { }
    }
} // namespace valvivex
