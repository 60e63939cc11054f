using com.torvinex.wolf.config;

/// <summary>
/// What one castle level opens up for one kind of building: how many more may be built
/// (AddCount), whether it could not be built at all before (IsNew), and whether a higher level of
/// it can now be built (ChangedLevel, with template that level; otherwise template is the highest
/// level open).
/// </summary>
public class BuildingCastleUnlock
{
	public BuildingTemplate template;
	public int AddCount;
	public bool IsNew;
	public bool ChangedLevel;
}
