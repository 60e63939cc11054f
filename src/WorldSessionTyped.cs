/*
 * Exposes World.Setup cast to SetupType; a mismatched setup throws InvalidCastException.
 */
using com.torvinex.wolf.config;

public abstract class WorldSessionTyped<SetupType> : WorldSession where SetupType : WorldSetup
{
    public SetupType TypedSetup
    {
        get { return (SetupType)World.Setup; }
    }
}
