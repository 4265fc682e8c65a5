using UnityEngine;

// The slope is the top face of its transform's unit cube, running along forward.
public class SlopeGravity : Script {
	public SlopeInformation GetSlopeInformation(float height) {
		return new SlopeInformation() {
			StartPosition = Transform.TransformPoint(new Vector3(0, 0.5f, -0.5f)) + Transform.up * height,
			EndPosition = Transform.TransformPoint(new Vector3(0, 0.5f, 0.5f)) + Transform.up * height,
			Gravity = -Transform.up,
			Rotation = Quaternion.FromToRotation(Vector3.up, Transform.up)
		};
	}
}
