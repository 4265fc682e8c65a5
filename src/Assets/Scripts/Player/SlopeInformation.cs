/*
 * Plain data for a slope: endpoints, gravity direction and rotation.
 */
using UnityEngine;

public class SlopeInformation {
	public Vector3 StartPosition { get; set; }
	public Vector3 EndPosition { get; set; }
	public Vector3 Gravity { get; set; }
	public Quaternion Rotation { get; set; }
}
