/*
 * Carries one fan's blow settings to a caller. The end position is read from the fan each time and
 * set to the stored height; the other values are fixed when the object is created.
 */
using System;
using UnityEngine;

public class BlowInformation
{
    public BlowInformation(FanBlower fanBlower, float height)
    {
        this.FanBlower = fanBlower;
        Height = height;
    }

    private FanBlower FanBlower { get; set; }
    private float Height { get; set; }


    public float MaximumAddedBlowSpeed { get; set; }

    public Vector3 BlowDirection { get; set; }
    public Vector3 BlowerStartPosition { get; set; }
    public Vector3 BlowerEndPosition { get { return FanBlower.EndPosition.ReplaceY(Height); } }
    public Func<float, float> BlowMethodDelegate { get; set; }
}
