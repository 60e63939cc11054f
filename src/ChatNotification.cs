using System;

/// <summary>
/// A line the game itself puts in a chat channel (a king defeated, the alliance's message of the
/// day), as opposed to one a player says: its text and when it happened.
/// </summary>
public class ChatNotification
{
	public readonly string Text;
	public readonly DateTime Time;

	public ChatNotification(string text, DateTime time)
	{
		Text = text ?? string.Empty;
		Time = time;
	}

	/// <summary>
	/// Puts the line in the channel of the player's alliance; nothing happens outside an alliance.
	/// </summary>
	public static void AddToAllianceChat(string text, DateTime time)
	{
		if (!Session.HasProfile || Session.Instance.Profile.Alliance == null) {
			return;
		}
		Alliance alliance = Session.Instance.Profile.Alliance;
		Session.Instance.Chat.GetOrAddChannel(com.torvinex.wolf.commands.ChatTO.Scope.Alliance, alliance.Name).AddNotification(new ChatNotification(text, time));
	}
}
