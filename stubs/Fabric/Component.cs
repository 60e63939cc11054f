// Stand-in for Fabric (outside code, audio middleware): Component, a node of the sound tree with its volume; it plays nothing.
using UnityEngine;

namespace Fabric
{
	public class Component : MonoBehaviour
	{
		[SerializeField] float volume = 1f;

		/// <summary>0 (silent) to 1.</summary>
		public float Volume
		{
			get { return volume; }
			set { volume = Mathf.Clamp01(value); }
		}
	}
}
