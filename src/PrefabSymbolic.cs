/// <summary>
/// Marks a symbol whose content is a prefab (a model or an effect) placed inside it, rather than
/// widgets alone.
/// </summary>
public interface PrefabSymbolic : Symbolic
{
}
