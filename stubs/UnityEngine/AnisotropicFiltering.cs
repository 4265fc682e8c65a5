// Stand-in for Unity's engine: AnisotropicFiltering.
namespace UnityEngine
{
	public enum AnisotropicFiltering { Disable, Enable, ForceEnable }
}
