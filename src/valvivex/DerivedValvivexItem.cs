namespace valvivex
{
    /// <summary>
    /// Marks a type whose instances may be one of several subclasses (built by a ReadAndCreate
    /// factory), so ValvivexJson writes a "_type" hint for it.
    /// </summary>
    public interface DerivedValvivexItem
    {
    }
} // namespace valvivex
