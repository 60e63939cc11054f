/*
 * Sets a troop template on a building, or passes null when no troop is given, by queuing a request
 * and applying the change locally. Execute updates the profile's troop list and the building while
 * it builds the request. HandleOffline applies the building change again when the command is
 * handled offline.
 */
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;

namespace comms
{
    public class AssignTroopToBuildingCommand : WolfServiceCommand
    {
        private TroopAssignableBuilding building;
        private TroopTemplate troop;

        public static bool Enqueue(TroopAssignableBuilding building, TroopTemplate troop = null)
        {
            var command = new AssignTroopToBuildingCommand();
            command.building = building;
            command.troop = troop;
            Session.Instance.Network.Enqueue(command);
            // The result is true in every case and says nothing about how the request turns out.
            return true;
        }

        protected override void Execute(WolfServiceReq req)
        {
            // A null troop leaves troopId null in the request and passes null to both local
            // updates.
            string troopId = null;
            if (troop != null)
            {
                troopId = troop.id;
            }

            req.assignTroopToBuilding = new ReqAssignTroopToBuilding
            {
                buildingId = building.Entity.Id,
                troopId = troopId
            };
            req.type = ReqRepType.AssignTroopToBuilding;

            UserProfile profile = Session.Instance.Profile;
            if (profile != null)
            {
                PlayerTroops troops = profile.Troops;
                if (troops != null)
                {
                    troops.AssignTroopToBuilding(troop, building);
                }
            }

            building.SetAssignedTroop(troop);
        }

        internal override void HandleOffline()
        {
            base.HandleOffline();

            if (building != null)
            {
                building.SetAssignedTroop(troop);
            }
        }
    }
}
