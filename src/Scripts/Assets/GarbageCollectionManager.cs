using UnityEngine;
using System;

public class GarbageCollectionManager : MonoBehaviour
{
    private const int FRAME_FREQUENCY = 30;

    // Update is called once per frame
    void Update()
    {
        // Forces a full collection every 30th frame, about twice a second at 60 FPS.
        if (Time.frameCount % FRAME_FREQUENCY == 0)
        {
            GC.Collect();
        }
    }
}
