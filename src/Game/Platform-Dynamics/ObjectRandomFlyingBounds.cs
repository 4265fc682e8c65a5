/*
 * Describes a box with full dimensions size, centred on this object. GetRandomPosition returns a
 * uniformly random point inside it. The editor gizmo marks its eight corners with blue spheres and
 * outlines its twelve edges in green. The corner fields are recomputed on every gizmo draw and
 * used only there.
 */
using System;
using UnityEngine;

public class ObjectRandomFlyingBounds : Script
{
    public Vector3 size;

    private Vector3 backUpperLeft;
    private Vector3 frontUpperLeft;
    private Vector3 backLowerLeft;
    private Vector3 frontLowerLeft;

    private Vector3 backUpperRight;
    private Vector3 frontUpperRight;
    private Vector3 backLowerRight;
    private Vector3 frontLowerRight;

    public Vector3 GetRandomPosition()
    {
        // Each axis spans plus or minus size and is then halved: size (4,2,6) yields x in -2..2, y
        // in -1..1 and z in -3..3 around the current position.
        var random = new Vector3(UnityEngine.Random.Range(-size.x, size.x), UnityEngine.Random.Range(-size.y, size.y), UnityEngine.Random.Range(-size.z, size.z))*0.5f;
        return Transform.position + random;
    }

    void OnDrawGizmos()
    {
        var extents = new Vector3(size.x*.5f, size.y*.5f, size.z*.5f);
        // The sign vector picks the corner: front is +z, upper is +y and right is +x.
        frontUpperRight = Transform.position + Vector3.Scale(extents, new Vector3(1f, 1f, 1f));
        frontUpperLeft = Transform.position + Vector3.Scale(extents, new Vector3(-1f, 1f, 1f));
        frontLowerRight = Transform.position + Vector3.Scale(extents, new Vector3(1f, -1f, 1f));
        frontLowerLeft = Transform.position + Vector3.Scale(extents, new Vector3(-1f, -1f, 1f));

        backUpperRight = Transform.position + Vector3.Scale(extents, new Vector3(1f, 1f, -1f));
        backUpperLeft = Transform.position + Vector3.Scale(extents, new Vector3(-1f, 1f, -1f));
        backLowerRight = Transform.position + Vector3.Scale(extents, new Vector3(1f, -1f, -1f));
        backLowerLeft = Transform.position + Vector3.Scale(extents, new Vector3(-1f, -1f, -1f));

        Gizmos.color = Color.blue;
        Gizmos.DrawSphere(frontUpperRight, .2f);
        Gizmos.DrawSphere(frontUpperLeft, .2f);
        Gizmos.DrawSphere(frontLowerRight, .2f);
        Gizmos.DrawSphere(frontLowerLeft, .2f);

        Gizmos.DrawSphere(backUpperRight, .2f);
        Gizmos.DrawSphere(backUpperLeft, .2f);
        Gizmos.DrawSphere(backLowerRight, .2f);
        Gizmos.DrawSphere(backLowerLeft, .2f);

        Gizmos.color = Color.green;

        // The front face loop, then the back face loop, then four edges joining matching corners.
        Gizmos.DrawLine(frontUpperRight, frontUpperLeft);
        Gizmos.DrawLine(frontUpperLeft, frontLowerLeft);
        Gizmos.DrawLine(frontLowerLeft, frontLowerRight);
        Gizmos.DrawLine(frontLowerRight, frontUpperRight);

        Gizmos.DrawLine(backUpperRight, backUpperLeft);
        Gizmos.DrawLine(backUpperLeft, backLowerLeft);
        Gizmos.DrawLine(backLowerLeft, backLowerRight);
        Gizmos.DrawLine(backLowerRight, backUpperRight);

        Gizmos.DrawLine(backUpperRight, frontUpperRight);
        Gizmos.DrawLine(backUpperLeft, frontUpperLeft);
        Gizmos.DrawLine(backLowerLeft, frontLowerLeft);
        Gizmos.DrawLine(backLowerRight, frontLowerRight);
    }
}
