/*
 * Plain data for stairs: endpoints, forward direction, and gravity and rotation at each end.
 */
using UnityEngine;

public class StairsInformation {
	public Vector3 StartPosition { get; set; }
	public Vector3 EndPosition { get; set; }
	public Vector3 Forward { get; set; }
	public Vector3 FromGravity { get; set; }
	public Vector3 ToGravity { get; set; }
	public Quaternion FromRotation { get; set; }
	public Quaternion ToRotation { get; set; }
}
