// Stand-in for Fabric (outside code, audio middleware): GroupComponent, a node that groups sounds under one volume.
namespace Fabric
{
	public class GroupComponent : Component
	{
	}
}
