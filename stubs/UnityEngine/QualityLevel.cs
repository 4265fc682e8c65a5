// Stand-in for Unity's engine: QualityLevel.
namespace UnityEngine
{
	public enum QualityLevel { Fastest, Fast, Simple, Good, Beautiful, Fantastic }
}
