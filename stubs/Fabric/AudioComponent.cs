// Stand-in for Fabric (outside code, audio middleware): AudioComponent, a node holding one audio clip.
using UnityEngine;

namespace Fabric
{
	public class AudioComponent : Component
	{
		[SerializeField] AudioClip audioClip;

		public AudioClip AudioClip
		{
			get { return audioClip; }
			set { audioClip = value; }
		}
	}
}
