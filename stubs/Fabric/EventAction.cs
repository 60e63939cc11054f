// Stand-in for Fabric (outside code, audio middleware): EventAction, what a posted event asks for.
namespace Fabric
{
	public enum EventAction
	{
		PlayEvent,
		StopEvent,
		SetSwitch,
		AddPreset,
		RemovePreset,
	}
}
