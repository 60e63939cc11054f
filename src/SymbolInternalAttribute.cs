using System;

/// <summary>
/// Marks a field of a symbol as one of its internal parts: set up with the symbol itself and left
/// alone by the screens that use it.
/// </summary>
[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
public class SymbolInternalAttribute : Attribute
{
}
