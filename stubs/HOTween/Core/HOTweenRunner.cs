// Stand-in for HOTween (outside code): the component whose Update moves all tweens on each frame.
using UnityEngine;

namespace Holoville.HOTween.Core
{
	public class HOTweenRunner : MonoBehaviour
	{
		void Update()
		{
			HOTween.Update(Time.deltaTime);
		}
	}
}
