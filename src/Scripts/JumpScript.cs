/*
 * Jump only sets a flag, and only when a downward raycast finds ground; the next FixedUpdate
 * applies one upward force and clears the flag.
 */
using UnityEngine;

public class JumpScript : Script
{
    float distToGround = 0;

    float jumpForce = 1600f * 1000;


    bool jumpNow;


    void Start()
    {
        distToGround = GameObject.transform.lossyScale.z;


        jumpNow = false;
    }

    void Update()
    {

    }


    public void Jump()
    {
        RaycastHit hit;
        if (Physics.Raycast(transform.position, -Vector3.up, out hit, distToGround))
            jumpNow = true;
    }

    void FixedUpdate()
    {


        if (jumpNow == true)
        {
            // Inside FixedUpdate, Time.deltaTime returns the fixed timestep, so the push is the
            // large constant scaled by that step.
            Rigidbody.AddForce(jumpForce * Vector3.up * Time.deltaTime);

            jumpNow = false;
        }


    }
}
