/*
 * Spawns the trailer prefab at the world origin on wake, unless the loaded level is named "End
 * Scene".
 */
using UnityEngine;

public class InstatiateTrailer : Script
{
    public Transform TrailerPrefab;

    // Use this for initialization
    void Awake()
    {
        if (Application.loadedLevelName != "End Scene")
        {
            Instantiate(TrailerPrefab, Vector3.zero, Quaternion.identity);
        }
    }
}
