// Stand-in for HOTween (outside code): PathType, straight or curved lines between the points of a path.
namespace Holoville.HOTween
{
	public enum PathType
	{
		Linear,
		Curved,
	}
}
