// Stand-in for Unity's engine: MeshFilter, the mesh of its object (mesh and sharedMesh are the same one here).
namespace UnityEngine
{
	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
	}
}
