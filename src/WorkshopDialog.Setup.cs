using com.torvinex.wolf.commands;

public partial class WorkshopDialog
{
	/// <summary>
	/// Follows the player's alliance's projects and asks the server for them; the list is drawn
	/// on the next Update, again whenever the projects change, until OnDestroy stops following.
	/// </summary>
	public void Setup()
	{
		Alliance myAlliance = Session.Instance.MyAlliance;
		if (myAlliance != null)
		{
			myAlliance.Projects.ProjectsUpdated += OnProjectStatusChanged;
			global::comms.GetAllianceProjectsCommand.Request(myAlliance, (WolfServiceResp resp) => { }, null);
		}
		invalidated = true;
	}
}
