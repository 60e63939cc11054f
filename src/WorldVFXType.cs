/// <summary>
/// Kinds of effect the world view rations, so a busy battle does not show or play too many at once.
/// </summary>
public enum WorldVFXType
{
	StartCast,
	Attacked,
	AttackedSound,
	CastedSound,
}
