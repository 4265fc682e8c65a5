// Stand-in for Unity's engine: Renderer. Nothing is drawn; it keeps its settings and materials.
namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		public bool castShadows = true;
		public Material sharedMaterial;
		Material instance;

		// As in Unity, reading material gives this renderer its own copy of the shared material.
		public Material material
		{
			get
			{
				if (instance == null || instance != sharedMaterial)
					sharedMaterial = instance = sharedMaterial != null ? new Material(sharedMaterial) : new Material();
				return instance;
			}
			set { sharedMaterial = value; instance = null; }
		}

		internal override Component Clone()
		{
			var copy = (Renderer)base.Clone();
			copy.instance = null;
			return copy;
		}
	}
}
