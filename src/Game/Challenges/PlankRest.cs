/*
 * Makes the rigidbody kinematic once physics puts it to sleep, so it no longer moves.
 */
using UnityEngine;

public class PlankRest : Script
{
    void FixedUpdate()
    {
        if (!Rigidbody.isKinematic && Rigidbody.IsSleeping())
        {
            Rigidbody.isKinematic = true;
        }
    }
}
