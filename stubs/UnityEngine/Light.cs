// Stand-in for Unity's engine: Light. Nothing is lit; it keeps its settings.
namespace UnityEngine
{
	public class Light : Behaviour
	{
		public Color color = Color.white;
		public float intensity = 1f;
		public float spotAngle = 30f;
	}
}
