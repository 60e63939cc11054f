using System;
using com.torvinex.wolf.commands;

/// <summary>
/// A chat channel: the alliance's, or a conversation with one player. It remembers when something
/// last happened in it.
/// </summary>
public class ChatChannel
{
	public readonly ChatTO.Scope Scope;
	public readonly string Name;
	public DateTime LastActivity;

	public ChatChannel(ChatTO.Scope scope, string name)
	{
		Scope = scope;
		Name = name ?? string.Empty;
		LastActivity = ServerTime.Instance.GetCurrentTime();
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
