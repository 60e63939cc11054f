using System;
using System.Collections.Generic;
using com.torvinex.wolf.commands;

/// <summary>
/// A chat channel: the alliance's, or a conversation with one player. It keeps the lines the game
/// put in it, oldest first, and remembers when something last happened in it.
/// </summary>
public class ChatChannel
{
	public readonly ChatTO.Scope Scope;
	public readonly string Name;
	public DateTime LastActivity;
	public readonly List<ChatNotification> Notifications = new List<ChatNotification>();

	public ChatChannel(ChatTO.Scope scope, string name)
	{
		Scope = scope;
		Name = name ?? string.Empty;
		LastActivity = ServerTime.Instance.GetCurrentTime();
	}

	public void AddNotification(ChatNotification notification)
	{
		Notifications.Add(notification);
		if (notification.Time > LastActivity) {
			LastActivity = notification.Time;
		}
	}

	public string GetChannelName()
	{
		return Name;
	}

	public float SecondsSinceActivity()
	{
		return (float)(ServerTime.Instance.GetCurrentTime() - LastActivity).TotalSeconds;
	}
}
