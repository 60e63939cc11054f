using com.torvinex.wolf.model;

/// <summary>
/// A part of a player's profile (troops, inventory, campaign ...). The profile fills each part
/// from the player's transfer object and has each write itself back into one; when every part has
/// been filled, each is told so it can settle things that depend on the others.
/// </summary>
public abstract class PlayerComponent
{
	public PlayerProfile Profile { get; private set; }

	/// <summary>
	/// The profile's extra settings, kept on the server with the profile.
	/// </summary>
	protected ProfileExtraTO profileExtraTo
	{
		get { return Profile == null ? null : Profile.profileExtraTo; }
	}

	public void Attach(PlayerProfile profile)
	{
		Profile = profile;
	}

	public virtual void PopulateFromTO(PlayerTO to)
	{
	}

	public virtual void PopulateToTO(PlayerTO to)
	{
	}

	public virtual void FinishedPopulatingFromTo()
	{
	}
}
