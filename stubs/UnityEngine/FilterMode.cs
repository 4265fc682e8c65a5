// Stand-in for Unity's engine: FilterMode.
namespace UnityEngine
{
	public enum FilterMode { Point, Bilinear, Trilinear }
}
