/*
 * Carries one jump: endpoints, starting point, grid direction, height curve over t and speed cap.
 */
using System;
using UnityEngine;

public class JumpInformation
{
    public float MaximumAddedJumpSpeed { get; set; }

    public Vector3 JumpDirection { get; set; }
    public Vector3 TrampolineStartPosition { get; set; }
    public Vector3 TrampolineEndPosition { get; set; }
    public Vector3 LerpJump { get; set; }
    public Func<float, float> JumpMethodDelegate { get; set; }
}
