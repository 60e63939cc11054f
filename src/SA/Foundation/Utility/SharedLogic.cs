using System;

namespace SA.Foundation.Utility
{
    /// <summary>
    /// Marks code that the client shares with the server, so both run the same rules.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, Inherited = false)]
    public class SharedLogic : Attribute
    {
    }
}
