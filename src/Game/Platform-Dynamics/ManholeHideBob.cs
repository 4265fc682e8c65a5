/*
 * Moves anything tagged Sleepwalker 100 units straight down when it enters this trigger.
 */
using UnityEngine;

public class ManholeHideBob : Script
{
    void OnTriggerEnter(Collider collider)
    {
        if (collider.tag == "Sleepwalker")
        {
            collider.transform.position += new Vector3(0, -100, 0);
        }
    }
}
