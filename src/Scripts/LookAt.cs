/*
 * Turns this object every frame so that its forward axis points at the target transform.
 */
using UnityEngine;

public class LookAt : MonoBehaviour
{
    public Transform target;
	
	private void Update()
	{
        transform.LookAt(target);
	}
}
