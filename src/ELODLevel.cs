/// <summary>
/// Level of detail for a group of graphics features.
/// </summary>
public enum ELODLevel
{
	Low,
	High,
}
