// Stand-in for Unity's engine: ParticleEmitter. No particles; it is on or off.
namespace UnityEngine
{
	public class ParticleEmitter : Component
	{
		public bool enabled = true;
	}
}
