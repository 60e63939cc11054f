/*
 * Hands the alliance's top role from one member to another and updates both members locally before
 * any reply arrives. CreateAndEnqueue stores the two members and queues the command on the session
 * network. Execute later fills in the request and swaps the roles. HandleResponse either records
 * an analytics event or shows a refusal dialog.
 */
using System.Collections.Generic;
using com.torvinex.wolf.commands;

namespace comms
{
    public class AbdicateAllianceRoleCommand : WolfServiceCommand
    {
        private AllianceMember newKing;
        private AllianceMember oldKing;

        public static void CreateAndEnqueue(AllianceMember kingNew, AllianceMember kingOld)
        {
            var command = new AbdicateAllianceRoleCommand();
            command.newKing = kingNew;
            command.oldKing = kingOld;
            Session.Instance.Network.Enqueue(command);
        }

        protected override void Execute(WolfServiceReq req)
        {
            req.abdicate = new ReqAbdicate();
            req.abdicate.newKingClide = newKing.Clide;

            // Roles are set while the request is built, so the swap shows before the server
            // replies. OnChanged after each assignment lets that member's listeners refresh.
            newKing.Role = AllianceUtils.GetCreatorRole();
            newKing.OnChanged();
            oldKing.Role = AllianceUtils.GetDefaultRole();
            oldKing.OnChanged();
        }

        internal override void HandleResponse(WolfServiceResp resp)
        {
            if (resp.abdicate != null)
            {
                if (resp.abdicate.status == AbdicateStatus.OkAbdicateStatus)
                {
                    var dict = new Dictionary<string, string>();
                    dict ["target_clide"] = newKing.Clide;
                    dict ["target_new_role"] = AllianceUtils.GetCreatorRole().id;
                    Analytics.TrackEvent("alliance.role.update", dict);
                }
                else
                {
                    BasicDialog.DialogData data = new BasicDialog.DialogData("title-headline-2");
                    data.Title = Lang.Tran("alliance-changerole-notallowed-title", "Role Change");
                    data.Headline = Lang.Tran("alliance-changerole-notallowed-healine", "Sorry!");
                    data.Body = Lang.Tran("alliance-changerole-notallowed", "You are not allowed to make this change.");
                    BasicDialog.Show(data);
                }
            }
            // The base handling runs whether or not the reply carries an abdicate part.
            base.HandleResponse(resp);
        }
    }
}
