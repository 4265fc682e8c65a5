/*
 * Reports the glove's snapped grid cell and grid-aligned facing, with the start point set to the
 * ground height at that cell plus the caller's height.
 */
using UnityEngine;

public class GloveDirectionChanger : Script
{
    public GloveInformation GetGloveInformation(float height)
    {
        Vector3 position = Grid.GetNearestWholeGridPosition(Transform.position);
        return new GloveInformation()
        {
            Direction = Grid.GetNearestGridDirection(Transform.forward),
            StartPosition = position.ReplaceY(Grid.GetHeight(position) + height)
        };
    }
}
