using System.Collections.Generic;
using com.torvinex.wolf.commands;

/// <summary>
/// The player's chat channels and the one open on screen.
/// </summary>
public class ChatsManager
{
	readonly List<ChatChannel> channels = new List<ChatChannel>();

	public ChatChannel ActiveChannel { get; set; }

	public IList<ChatChannel> Channels
	{
		get { return channels.AsReadOnly(); }
	}

	public ChatChannel GetOrAddChannel(ChatTO.Scope scope, string name)
	{
		var channel = channels.Find(c => c.Scope == scope && c.Name == name);
		if (channel == null) {
			channel = new ChatChannel(scope, name);
			channels.Add(channel);
		}
		return channel;
	}

	/// <summary>
	/// Drops the alliance channels, as when the player leaves or changes alliance.
	/// </summary>
	public void ClearAllianceChats()
	{
		channels.RemoveAll(c => c.Scope == ChatTO.Scope.Alliance);
		if (ActiveChannel != null && ActiveChannel.Scope == ChatTO.Scope.Alliance) {
			ActiveChannel = null;
		}
	}
}
