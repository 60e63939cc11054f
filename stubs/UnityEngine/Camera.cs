// Stand-in for UnityEngine (outside code): a camera component that keeps its settings; it renders nothing.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>Vertical field of view, in degrees.</summary>
        public float fieldOfView { get; set; } = 60f;
    }
}
