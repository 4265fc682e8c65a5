/*
 * Flies this object forward at a constant speed, turning at a capped rate toward a random point
 * from bounds, and picks a new point once it is close. Aim, turn and move run every frame in that
 * order, so the path curves instead of snapping. A target nearer than the distance covered during
 * a 180-degree turn is pushed out to that distance.
 */
using UnityEngine;

public class ObjectRandomFlying : Script
{
    public ObjectRandomFlyingBounds bounds;

    public float rotationSpeed = 300;

    private Vector3 target;
    private float travelStartTime;
    private float travelTime;
    private Quaternion targetRotation;

    public float speed = 2f;
    private float minimumDistance = 1f;
    /// <summary>
    /// precision as squared distance for minimum distance;
    /// </summary>
    private float halfTargetPrecision = 0.08f;

    // Use this for initialization
    void Start()
    {
        SetTarget();
        minimumDistance = MinimumDistance();
    }

    // Update is called once per frame
    void Update()
    {
        CoolMove();
    }

    void SetTarget()
    {
        minimumDistance = MinimumDistance();
        target = bounds.GetRandomPosition();
        var diff = target - Transform.position;
        if (diff.magnitude < minimumDistance)
        {
            // The target is pushed out along the same direction to exactly minimumDistance, which
            // can put it outside bounds.
            target = Transform.position + diff.normalized*minimumDistance;
        }
        travelStartTime = Time.time;
    }

    void SetTargetRotation()
    {
        var diff = target - Transform.position;
        targetRotation = Quaternion.LookRotation(diff.normalized, Vector3.up);
    }

    void MoveForward()
    {
        Transform.position += Transform.forward*speed*Time.deltaTime;
        if ((target - Transform.position).sqrMagnitude < halfTargetPrecision)
        {
            SetTarget();
        }
    }

    void CoolMove()
    {
        SetTargetRotation();
        Rotate();
        MoveForward();
    }

    void Rotate()
    {
        // No turning while time is stopped.
        if (Time.deltaTime <= 0f)
        {
            return;
        }
        Transform.rotation = Quaternion.RotateTowards(Transform.rotation, targetRotation, rotationSpeed*Time.deltaTime);
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawSphere(target, .5f);
    }

    private float MinimumDistance()
    {
        // Seconds for a 180-degree turn times speed, plus the precision: with the defaults,
        // 180/300*2 + 0.08 = 1.28.
        return (180f/rotationSpeed*speed) + halfTargetPrecision;
    }
}
