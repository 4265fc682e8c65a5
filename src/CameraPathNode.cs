/*
 * Draws each camera path node as a yellow gizmo sphere, with a line to its next node.
 */
using UnityEngine;

public class CameraPathNode : Script {
	
	public CameraPathNode nextNode;
	
	void OnDrawGizmos()
	{
		Gizmos.color = Color.yellow;
		Gizmos.DrawSphere(Transform.position, 1);
		
		if(nextNode != null)
		{
			Gizmos.DrawLine(this.Transform.position, nextNode.transform.position);
		}
	}
}
