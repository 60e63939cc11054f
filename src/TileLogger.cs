using System;

/// <summary>
/// Detailed per-entity log of the simulation, for debugging battles. Messages are built only when
/// the logger is enabled; a builder that returns null logs nothing.
/// </summary>
public static class TileLogger
{
	public const string Channel = "tilelog";
	public const string NavChannel = "tilenav";

	public static bool Enabled;

	public static void Log(Func<string> message)
	{
		if (Enabled)
		{
			Write(Channel, null, message);
		}
	}

	public static void Log(EntityComponent component, Func<string> message)
	{
		if (Enabled)
		{
			Write(Channel, component, message);
		}
	}

	public static void LogNav(EntityComponent navigation, Func<string> message)
	{
		if (Enabled)
		{
			Write(NavChannel, navigation, message);
		}
	}

	private static void Write(string channel, EntityComponent component, Func<string> message)
	{
		string text = message();
		if (text == null)
		{
			return;
		}
		TileEntity entity = component != null ? component.Entity : null;
		if (entity != null && entity.World != null)
		{
			Logger.InfoCh(channel, "@" + entity.World.TickNumber + " " + entity + " " + text);
		}
		else if (TileWorld.Primary != null)
		{
			Logger.InfoCh(channel, "@" + TileWorld.Primary.TickNumber + " " + text);
		}
		else
		{
			Logger.InfoCh(channel, text);
		}
	}
}
