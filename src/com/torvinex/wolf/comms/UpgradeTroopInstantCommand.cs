namespace com.torvinex.wolf.comms
{
	/// <summary>
	/// The instant troop upgrade under the name the roster and the troop cards use; it is
	/// comms.UpgradeTroopInstantCommand, whose CreateAndEnqueue it offers.
	/// </summary>
	public class UpgradeTroopInstantCommand : global::comms.UpgradeTroopInstantCommand
	{
	}
}
