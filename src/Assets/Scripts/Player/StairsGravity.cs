using UnityEngine;

// The stairs span their transform's unit cube: they rise along forward from the bottom front edge to the top back edge.
public class StairsGravity : Script {
	public StairsInformation GetStairsInformation(float height) {
		Vector3 toGravity = -Transform.up;
		
		return new StairsInformation() {
			StartPosition = Transform.TransformPoint(new Vector3(0, -0.5f, -0.5f)) + Vector3.up * height,
			EndPosition = Transform.TransformPoint(new Vector3(0, 0.5f, 0.5f)) - toGravity * height,
			Forward = Transform.forward,
			FromGravity = Vector3.down,
			ToGravity = toGravity,
			FromRotation = Quaternion.identity,
			ToRotation = Quaternion.FromToRotation(Vector3.down, toGravity)
		};
	}
}
