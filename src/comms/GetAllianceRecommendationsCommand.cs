using com.torvinex.wolf.commands;

namespace comms
{
	/// <summary>
	/// Asks for alliances the player could join; they come in resp.getAllianceRecommendations.
	/// </summary>
	public class GetAllianceRecommendationsCommand : WolfServiceCommand
	{
		protected override void Execute(WolfServiceReq req)
		{
			req.getAllianceRecommendations = new ReqGetAllianceRecommendations();
		}
	}
}
