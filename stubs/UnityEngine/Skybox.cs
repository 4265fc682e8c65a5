// Stand-in for Unity's engine: Skybox, a camera's sky material.
namespace UnityEngine
{
	public class Skybox : Behaviour
	{
		public Material material;
	}
}
