// Stand-in for Fabric (outside code, audio middleware): SwitchComponent, a node that plays the one child chosen by a switch.
namespace Fabric
{
	public class SwitchComponent : Component
	{
		/// <summary>The name of the chosen child; set by EventManager's SetSwitch.</summary>
		public string SelectedName;
	}
}
