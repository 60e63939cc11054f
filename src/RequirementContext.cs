using com.torvinex.wolf.config;

/// <summary>
/// What a requirement is checked against: the player's profile, the thing the player is about to
/// act on (a building, a troop ...), and the client context the game is in (a dialog, the shop,
/// battle ...).
/// </summary>
public class RequirementContext
{
	public UserProfile Profile;
	public EntityTemplate Target;
	public ClientContext ClientContext;

	public RequirementContext()
	{
		Profile = Session.HasProfile ? Session.Instance.Profile : null;
	}

	public RequirementContext(UserProfile profile)
	{
		Profile = profile;
	}

	public RequirementContext(UserProfile profile, EntityTemplate target)
	{
		Profile = profile;
		Target = target;
	}
}
