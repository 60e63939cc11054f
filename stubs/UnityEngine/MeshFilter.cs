// Stand-in for UnityEngine (outside code): holds the mesh a MeshRenderer draws. As in Unity,
// reading mesh gives this filter its own copy of the shared one.
namespace UnityEngine
{
    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        bool owned;

        public Mesh mesh
        {
            get
            {
                if (!owned && sharedMesh != null) { sharedMesh = Instantiate(sharedMesh); }
                owned = true;
                return sharedMesh;
            }
            set
            {
                sharedMesh = value;
                owned = true;
            }
        }
    }
}
