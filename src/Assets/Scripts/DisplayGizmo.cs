/*
 * Marks the object's position with a unit-radius gizmo sphere in the editor.
 */
using UnityEngine;

public class DisplayGizmo : Script
{
    void OnDrawGizmos()
    {
        Gizmos.DrawSphere(Transform.position, 1.0f);
    }
}
