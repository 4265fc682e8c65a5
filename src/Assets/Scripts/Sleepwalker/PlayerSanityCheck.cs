/*
 * Reloads the current level whenever this object drops below minimumY, which is -50 by default.
 */
using UnityEngine;

public class PlayerSanityCheck : Script 
{
    private Vector3 respawnPoint;
    public float minimumY = -50f;

    private static Vector3 FALL_BACK = new Vector3(0, 2, 0); 

    void Start() {
	
	}

    void Update()
    {
        if (transform.position.y < minimumY)
        {
            LevelSelection.ReloadLevel();
        }
    }
}
