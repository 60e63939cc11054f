using com.torvinex.wolf.config;

/// <summary>
/// The player's place in an alliance: the role held (king, lord, member ...) and whether the role
/// is named in its female form.
/// </summary>
public class AllianceMembership
{
	public AllianceRole Role;
	public bool IsFemale;

	public AllianceMembership(AllianceRole role, bool isFemale)
	{
		Role = role;
		IsFemale = isFemale;
	}
}
