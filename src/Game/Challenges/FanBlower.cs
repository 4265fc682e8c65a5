/*
 * Works out each frame, while enabled, how far a fan blows along its nearest grid direction. The
 * reach is cut short by its own range, by the first solid object hit, or by an opposing fan facing
 * back at it. CalculateAll runs the steps in a fixed order: direction, solid-object range, outer
 * collider, opposing-fan range, start and end points (CurrentRange is the smaller range), wind
 * scale, air collider, then sample points one cell apart along the blow line. GetBlowInformation
 * snaps a queried position to the nearest sample point and packages direction, height and the
 * chosen falloff curve. A random delay staggers the pipe mouth animation.
 */
using UnityEngine;

public class FanBlower : Script
{
    public enum BlowMethod
    {
        Lerp,
        Sigmoid,
        Power,
        Cos
    }

    /// <summary>
    /// Euler's number as a float, the base used by Sigmoid.
    /// </summary>
    public const float E = 2.7182817f;
    /// <summary>
    /// Indexed by (int)blowMethod, so the order must match the enum: Lerp, Sigmoid, Power (the
    /// squared falloff) and Cos; an enum value with no entry here makes BlowMethodDelegate throw.
    /// </summary>
    private System.Func<float, float>[] blowMethodDelegates = new System.Func<float, float>[]
    {
        LerpT,
        SigmoidT,
        ReversePower2T,
        CosT
    };

    /// <summary>
    /// Taken off the air collider's length in CalculateAirBoxCollider, with the result clamped at
    /// zero.
    /// </summary>
    private const float COLLIDER_REDUCTION = 0.2f;

    public LayerMask solidObjectLayer;
    public LayerMask otherFanLayer;


    public Vector3 blockSize = Vector3.one;
    public bool DoCalculationsInEditor = true;
    public int range = 2;
    public float maximumAddedSpeed = 2f;
    private bool fanEnabled = true;


    public BlowMethod blowMethod;
    public Vector3 StartPosition { get; set; }
    public Vector3 EndPosition { get; set; }
    public Vector3 BlowDirection { get; set; }
    public int CurrentRange { get; set; }
    public int SolidObjectRange { get; set; }
    public int OtherFanRange { get; set; }

    private Transform blower_wind;
    private Transform airCollider;
    private BoxCollider airBoxCollider;
    private BoxCollider outerBoxCollider;
    private Vector3 boxPosition;
    private Vector3[] validPositions;

    private System.Func<float, float> BlowMethodDelegate { get { return blowMethodDelegates[(int) blowMethod]; } }

    private float startTime;
    private bool hasStarted;
    private Animation pipeMouth;

    private float timer;

    void Awake()
    {
        // Children are found by name (AirCollider, blower_wind, FanCollider, Model/PipeMouth); a
        // missing one leaves a null that fails here or in CalculateAll.
        airCollider = Transform.FindChild("AirCollider");
        blower_wind = Transform.FindChild("blower_wind");

        airBoxCollider = airCollider.GetComponent<BoxCollider>();

        outerBoxCollider = Transform.FindChild("FanCollider").gameObject.GetComponent<BoxCollider>();


        pipeMouth = gameObject.transform.Find("Model/PipeMouth").animation;
        // A random delay between 0 and the clip length, measured from timer, before the pipe mouth
        // first plays, so fans placed together start out of step.
        startTime = Random.Range(0, pipeMouth.clip.length);
        hasStarted = false;
        timer = Time.time;
        Transform.Snap();
    }


    void Start()
    {
        CalculateAll();
    }

    void CalculateAll()
    {
        // The direction comes first because both ray casts and the positions read it;
        // CalculatePositions needs both ranges, and the wind scale, air collider and sample points
        // need CurrentRange or the positions.
        BlowDirection = Grid.GetNearestGridDirection(Transform.forward);
        CalculateSolidObjectRange();
        CalculateOuterBoxCollider();
        CalculateOtherFanRange();
        CalculatePositions();
        SetParticleEmitterEnergy();
        CalculateAirBoxCollider();
        CalculateValidPositions();
    }


    void CalculateValidPositions()
    {
        // One point per whole cell of distance, truncated: 3.7 cells gives points at 0, 1 and 2
        // cells from StartPosition, and a zero range gives an empty array.
        validPositions = new Vector3[(int) Mathf.Abs(StartPosition.XZMagnitude(EndPosition)/Cell.SIZE)];
        for (int i = 0; i < validPositions.Length; i++)
        {
            validPositions[i] = StartPosition + i*BlowDirection*Cell.SIZE;
        }
    }


    public void CalculateOtherFanRange()
    {
        bool otherFanFound = false;
        // Only a hit whose fan blows exactly opposite counts; RaycastAll results are unordered, so
        // the first match in the array is taken.
        RaycastHit[] hits = Physics.RaycastAll(Transform.position, BlowDirection, range + blockSize.z/2f, otherFanLayer.value);
        if (hits.Length > 0)
        {
            foreach (var hit in hits)
            {
                if (hit.collider.GetTopLevelTransform().GetComponent<FanBlower>().BlowDirection == -BlowDirection)
                {
                    // Distance from this fan's front face to the hit, rounded: facing +z from the
                    // origin with blockSize.z 1, a hit at z 3.4 gives 2.9, stored as 3.
                    OtherFanRange = (int)Mathf.Round((hit.point - (Transform.position + BlowDirection * (blockSize.z/2f))).magnitude);
                    otherFanFound = true;
                    break;
                }
            }
        }

        if (!otherFanFound)
        {
            OtherFanRange = range;
        }
    }

    public void CalculateSolidObjectRange()
    {
        RaycastHit solidObjecthit;
        bool hitSolidObject = Physics.Raycast(Transform.position, BlowDirection, out solidObjecthit, range + 1 + blockSize.z / 2f, solidObjectLayer.value);
        if (hitSolidObject)
        {
            // Measured from the centre minus the whole block depth: a hit 3.6 away with
            // blockSize.z 1 gives round(2.6) = 3.
            SolidObjectRange = (int)Mathf.Round((solidObjecthit.point - Transform.position).magnitude - blockSize.z);
        }
        else
        {
            SolidObjectRange = range;
        }
    }

    void Update()
    {
        // Everything is recomputed every frame, so reach follows moved obstacles and fans; a
        // disabled fan keeps the collider sizes DisableFan set.
        if (fanEnabled)
            CalculateAll();

        // The pipe mouth waits its random delay once and is then restarted whenever it stops,
        // which loops it.
        if (!hasStarted)
        {
            float speedTime = Time.time - timer;

            if (speedTime > startTime)
            {
                hasStarted = true;
                pipeMouth.Play();
            }
        }
        else
        {
            if (!pipeMouth.isPlaying)
            {
                pipeMouth.Play();
            }
        }
    }

    public void DisableFan()
    {
        if (!fanEnabled)
        {
            return;
        }

        // Ranges are zeroed only long enough to shrink both colliders to zero depth, then restored
        // so EnableFan and GetBlowInformation still see them; clearing fanEnabled stops Update
        // from regrowing the colliders.
        int oldRange = CurrentRange;
        int oldSolidObjectRange = SolidObjectRange;
        CurrentRange = 0;

        SolidObjectRange = 0;
        CalculateOuterBoxCollider();
        CalculateAirBoxCollider();
        CalculateOtherFanRange();

        CurrentRange = oldRange;
        SolidObjectRange = oldSolidObjectRange;
        fanEnabled = false;
    }

    public void EnableFan()
    {
        if (fanEnabled)
        {
            return;
        }

        // Rebuilds the colliders from the ranges DisableFan kept; the next Update recomputes
        // everything.
        CalculateOuterBoxCollider();
        CalculateAirBoxCollider();
        fanEnabled = true;
    }

    void OnDrawGizmos()
    {
        if (!DoCalculationsInEditor)
        {
            return;
        }

        // Runs the runtime setup directly so the editor shows red spheres at the sample points and
        // a blue start-to-end line; this also re-rolls the pipe mouth delay.
        Awake();
        Start();

        Color oldColor = Gizmos.color;
        Gizmos.color = Color.red;
        foreach (var pos in validPositions)
        {
            Gizmos.DrawSphere(pos, 0.25f);
        }
        Gizmos.color = Color.blue;
        Gizmos.DrawLine(StartPosition, EndPosition);
        Gizmos.color = oldColor;
    }

    void CalculatePositions()
    {
        // A negative range leaves the previous positions untouched.
        if (range < 0)
        {
            return;
        }

        BlowDirection = Grid.GetNearestGridDirection(Transform.forward);

        CurrentRange = Mathf.Min(SolidObjectRange, OtherFanRange);

        // The offset uses the unsnapped forward: with blockSize.z 1 the start lies one cell ahead
        // of the centre, while the end follows the snapped BlowDirection.
        StartPosition = Transform.position + Transform.forward * (Cell.SIZE * (blockSize.z/2f + 0.5f));
        EndPosition = StartPosition + BlowDirection * CurrentRange;
    }


    public BlowInformation GetBlowInformation(Vector3 position, float height)
    {
        // The start is the nearest sample point, lifted to the ground height there plus the
        // caller's height.
        Vector3 closestFanPosition = ClosestFanPosition(position);
        float groundHeight = Grid.GetHeight(closestFanPosition);
        return new BlowInformation(this, groundHeight + height)
        {
            BlowDirection = BlowDirection, 
            BlowerStartPosition = closestFanPosition.ReplaceY(groundHeight + height),
            BlowMethodDelegate = BlowMethodDelegate,
            MaximumAddedBlowSpeed = maximumAddedSpeed
        };
    }

    #region Helpers
    private Vector3 ClosestFanPosition(Vector3 position)
    {
        var minDistance = Mathf.Infinity;
        float distance;
        var ret = Vector3.zero;
        foreach (var p in validPositions)
        {
            // Using <= lets a later point win a tie, so equal distances pick the point farther
            // along the blow; an empty array returns Vector3.zero.
            if ((distance = p.XZSquareMagnitude(position)) <= minDistance)
            {
                minDistance = distance;
                ret = p;
            }
        }

        return ret;
    }

    void CalculateOuterBoxCollider()
    {
        // A local box reaching SolidObjectRange cells out from the front face, ignoring opposing
        // fans: blockSize.z 1 and range 3 give centre z at 2 cells and depth 3 cells, spanning 0.5
        // to 3.5.
        outerBoxCollider.center = Vector3.forward * ((blockSize.z / 2f + (SolidObjectRange / 2f)) * Cell.SIZE) + Vector3.up * ((blockSize.y - 1) / 2f);
        outerBoxCollider.size = new Vector3(blockSize.x * Cell.SIZE, blockSize.y * Cell.SIZE, (SolidObjectRange) * Cell.SIZE);
    }

    void CalculateAirBoxCollider()
    {
        // Uses CurrentRange: with Cell.SIZE 1 and CurrentRange 3 the centre is 1.9 and the depth
        // 2.8, so the box starts at the front face and stops 0.2 short; a zero range gives zero
        // depth.
        airBoxCollider.center = Vector3.forward * ((blockSize.z / 2f + Mathf.Max(CurrentRange / 2f - .1f, 0)) * Cell.SIZE) + Vector3.up * ((blockSize.y - 1) / 2f);
        airBoxCollider.size = new Vector3(blockSize.x * Cell.SIZE, blockSize.y * Cell.SIZE, Mathf.Max(CurrentRange * Cell.SIZE - COLLIDER_REDUCTION, 0));
    }

    private void SetParticleEmitterEnergy()
    {
        // The Y scale is CurrentRange, plus one when the reach is cut short: range 4 blocked at 2
        // gives 3.
        blower_wind.localScale = blower_wind.localScale.ReplaceY(CurrentRange + (IsLimited() ? 1 : 0));
    }


    private bool IsLimited()
    {
        return CurrentRange < range;
    }

    #endregion

    #region Blow Methods

    /// <summary>
    /// Each falloff maps t from 0 to 1 onto strength from 1 down to 0; this one is half a cosine,
    /// so t 0.5 gives 0.5, with flat ends.
    /// </summary>
    private static float CosT(float t)
    {
        return (Mathf.Cos(Mathf.Lerp(0, Mathf.PI, t)) + 1f) / 2f;
    }

    private static float LerpT(float t)
    {
        return 1f - t;
    }

    private static float SigmoidT(float t)
    {
        // An inverted logistic curve; t outside 0 to 1 clamps to 1 or 0.
        return 1 - SigmoidLerp(0, 1, t);
    }

    private static float ReversePower2T(float t)
    {
        // Falls slowly at first: t 0.5 gives 0.75.
        return 1f - Mathf.Pow(t, 2);
    }

    public static float SigmoidLerp(float from, float to, float t)
    {
        // The ends at 0 and 1 are exact; in between, t is mapped to -6..6 before the logistic,
        // whose values there are near 0 and 1 but not equal to them.
        if (t <= 0) return from;
        else if (t >= 1) return to;


        return Mathf.Lerp(from, to, Sigmoid(Mathf.Lerp(-6.0f, 6.0f, t)));
    }

    public static float Sigmoid(float t)
    {
        // The logistic function: 0 gives 0.5, and large positive inputs approach 1.
        return 1f / (1f + Mathf.Pow(E, -t));
    }

    #endregion

}
