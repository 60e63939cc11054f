/*
 * Command whose Execute leaves the request unchanged, so it carries no claim data.
 */
using UnityEngine;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;


namespace comms
{
	internal class ClaimChestCommand : WolfServiceCommand
	{
		protected override void Execute(WolfServiceReq req)
		{
		}
	}
}
