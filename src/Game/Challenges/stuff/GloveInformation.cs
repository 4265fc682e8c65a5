/*
 * A plain holder for a glove's grid-aligned direction and starting point.
 */
using UnityEngine;

public class GloveInformation
{

    public Vector3 Direction { get; set; }
    public Vector3 StartPosition { get; set; }
}
