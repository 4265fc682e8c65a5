// Stand-in for Unity's engine: Resolution (only the members the game's scripts and the stand-in engine call).
namespace UnityEngine
{
    public struct Resolution
    {
        public int width, height, refreshRate;
    }
}
