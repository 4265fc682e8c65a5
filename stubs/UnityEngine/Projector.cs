// Stand-in for Unity's engine: Projector. Nothing is projected; it is on or off.
namespace UnityEngine
{
	public class Projector : Behaviour { }
}
