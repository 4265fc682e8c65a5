using UnityEngine;
using System.Collections;

/// <summary>
/// Watches the lift state of the block that is attached to and
/// queues the tutorials as defined by variables
/// </summary>
public class TutorialLiftStateChanger : Script
{
    /// <summary>
    /// Whether or not to destroy this component after the we already have had a chance to show the lift tutorial 
    /// </summary>
    public bool destroyOnLift = false;
    /// <summary>
    /// Whether or not to destroy this component after we already have had a chance to show the place tutorial
    /// </summary>
    public bool destroyOnPlace = true;


    public GameObject onLiftSpawnTutorial;
    public GameObject onPlaceSpawnTutorial;
    public GameObject onLiftKillTutorial;
    public GameObject onPlaceKillTutorial;
    /// <summary>
    /// Will kill the lift tutorial if the place tutorial happens
    /// </summary>
    public bool killLiftTutorialOnPlace = false;



    Tutorial liftTutorial;
    Tutorial placeTutorial;
    Tutorial liftKillTutorial;
    Tutorial placeKillTutoral;



    /// <summary>
    /// The height recorded in Start is the rest height. Any change beyond Mathf.Approximately
    /// counts as a lift, and a return to it counts as a place.
    /// </summary>
    float originalHeight;
    bool hasBeenLifted;


    // Use this for initialization
    void Start()
    {
        hasBeenLifted = false;
        originalHeight = transform.position.y;

        if (onLiftSpawnTutorial != null)
        {
            liftTutorial = onLiftSpawnTutorial.GetComponent<Tutorial>();
        }

        if (onPlaceSpawnTutorial != null)
        {
            placeTutorial = onPlaceSpawnTutorial.GetComponent<Tutorial>();
        }

        if (onLiftKillTutorial != null)
        {
            liftKillTutorial = onLiftKillTutorial.GetComponent<Tutorial>();
        }

        if (onPlaceKillTutorial != null)
        {
            placeKillTutoral = onPlaceKillTutorial.GetComponent<Tutorial>();
        }
    }

    public void Update()
    {
        // Lift is checked before place. Each transition needs the opposite height, so only one can
        // fire per frame.
        HandleLift();
        HandlePlace();
    }

    private void HandleLift()
    {
        if (hasBeenLifted == false
            && Mathf.Approximately(originalHeight, transform.position.y) == false)
        {
            hasBeenLifted = true;

            if (liftKillTutorial != null)
            {
                // The old tutorial is killed before the new one is queued.
                liftKillTutorial.InstantKill();
            }

            if (liftTutorial != null)
            {
                // Requires TutorialManager.Instance to exist and to have run its Start.
                TutorialManager.Instance.Queue(liftTutorial);
            }

            if (destroyOnLift)
            {
                // Removes only this component, not the block. Destroy takes effect at the end of
                // the frame, so HandlePlace still runs this frame but cannot fire.
                Destroy(this);
            }
        }
    }

    private void HandlePlace()
    {
        // A place only counts after a lift. Unless the component is destroyed, the pair repeats on
        // every lift and return.
        if (hasBeenLifted && Mathf.Approximately(originalHeight, transform.position.y))
        {
            hasBeenLifted = false;

            if (killLiftTutorialOnPlace && liftTutorial != null)
            {
                liftTutorial.Kill();
            }

            if (placeTutorial != null)
            {
                TutorialManager.Instance.Queue(placeTutorial);
            }

            if (destroyOnPlace)
            {
                Destroy(this);
            }
        }
    }



}
