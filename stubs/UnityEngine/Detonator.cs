// Stand-in for the Detonator explosion asset. Nothing explodes: it keeps the settings the scripts set.
using UnityEngine;

public class Detonator : MonoBehaviour
{
	public float size = 10f;
	public float detail = 1f;
}
