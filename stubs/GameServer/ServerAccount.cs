// Stand-in for the game's server (outside code): one account, the player it plays and its sign-in.
using System.Collections.Generic;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;

namespace GameServerStandIn
{
    /// <summary>
    /// An account made on its first sign-in. Only the ticket of the latest sign-in is current; a
    /// call with an older one comes from another device.
    /// </summary>
    public class ServerAccount
    {
        public string Cinta;
        public string Clide;
        public string Username;
        public string CurrentTicket;

        /// <summary>
        /// Made by the account's first sync; until then the account has no player.
        /// </summary>
        public PlayerTO Player;

        /// <summary>
        /// Rewards given (a bought chest's prize) that the player has not yet claimed or stashed,
        /// by id.
        /// </summary>
        public readonly Dictionary<string, RewardTO> PendingRewards = new Dictionary<string, RewardTO>();

        /// <summary>
        /// The account's state in each contest it has entered, one per kind.
        /// </summary>
        public readonly List<ContestTO> Contests = new List<ContestTO>();

        /// <summary>
        /// Notifications the account's next sync hands over as missed while away.
        /// </summary>
        public readonly List<NotificationTO> MissedNotifications = new List<NotificationTO>();
    }
}
