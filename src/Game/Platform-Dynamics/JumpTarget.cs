/*
 * Hides every renderer on this object and its children at start, leaving an invisible marker that
 * can move another object to its snapped grid position and copy its rotation.
 */
using UnityEngine;

public class JumpTarget : Script
{
    // Use this for initialization
    void Start()
    {
        SetInvisible();
    }

    void SetInvisible()
    {
        Renderer[] renders = gameObject.GetComponentsInChildren<Renderer>();
        foreach (Renderer r in renders)
        {
            r.enabled = false;
        }
    }

    public void SetToPosition(GameObject o)
    {
        o.transform.position = Grid.GetNearestWholeGridPosition(Transform.position);
        o.transform.rotation = Transform.rotation;
    }
}
