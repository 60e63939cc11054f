/// <summary>
/// Marks a component as a symbol: a reusable widget whose parts are its [SymbolInternal] fields
/// and whose behaviour is driven through its own methods, not through those parts.
/// </summary>
public interface Symbolic
{
}
