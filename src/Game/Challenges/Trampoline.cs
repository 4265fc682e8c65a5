/*
 * Describes a jump from the trampoline's grid cell to its target's cell, each endpoint raised to
 * the grid height there plus the jumper's height.
 */
using UnityEngine;

public class Trampoline : Script
{
    public JumpTarget jumpTarget;
    public float jumpHeight = 2f;
    public float maximumAddedSpeed = 2f;

    public Vector3 StartPosition { get { return Grid.GetNearestWholeGridPosition(Transform.position); } }
    public Vector3 EndPosition { get { return Grid.GetNearestWholeGridPosition(jumpTarget.Transform.position); } }

    public JumpInformation GetJumpInformation(float height)
    {
        Vector3 start = StartPosition.ReplaceY(Grid.GetHeight(StartPosition) + height);
        Vector3 end = EndPosition.ReplaceY(Grid.GetHeight(EndPosition) + height);
        float heightDifference = end.y - start.y;

        // The curve is a parabola peaking at jumpHeight at t = 0.5, plus a straight climb over the
        // height difference. With jumpHeight 2 and a 1-unit rise, t = 0.5 gives 2 + 0.5 = 2.5 and
        // t = 1 gives 1.
        return new JumpInformation()
        {
            TrampolineStartPosition = start,
            TrampolineEndPosition = end,
            LerpJump = start,
            JumpDirection = Grid.GetNearestGridDirection(end - start),
            JumpMethodDelegate = t => 4f * jumpHeight * t * (1f - t) + heightDifference * t,
            MaximumAddedJumpSpeed = maximumAddedSpeed
        };
    }
}
