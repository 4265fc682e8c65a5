// Stand-ins for Unity Standard Assets' image effects, which the camera uses. Nothing is rendered: they keep
// the settings the scripts read and write.
using UnityEngine;

public class BloomAndLensFlares : MonoBehaviour
{
	public float bloomIntensity = 1f;
}

public class NoiseEffect : MonoBehaviour { }

public class SSAOEffect : MonoBehaviour { }

public class GlowEffect : MonoBehaviour
{
	public float glowIntensity = 1.5f;
}
