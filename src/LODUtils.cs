/// <summary>
/// Text for levels of detail.
/// </summary>
public static class LODUtils
{
	public static string ToString(ELODLevel level)
	{
		switch (level) {
			case ELODLevel.Low: return "Low";
			case ELODLevel.High: return "High";
			default: return level.ToString();
		}
	}
}
