/*
 * Acts as a trigger for any collider whose tag equals tagOfCollider, ignoring case. On entry it
 * queues the Tutorial on the tutorial object with TutorialManager.Instance and instantly kills the
 * Tutorial on onEnterDestroyTutorial, each step running only when that object and its component
 * exist. When destroyOnCollision is set, each step that ran calls Destroy(GameObject).
 */
using UnityEngine;

public class TutorialStateChanger : Script
{
    #region Public Fields

    public GameObject tutorial;
    public GameObject onEnterDestroyTutorial;
    public bool destroyOnCollision = true;
    public string tagOfCollider = "Player";

    #endregion Public Fields

    #region Private Methods

    private void OnTriggerEnter(Collider collider)
    {
        if (tutorial != null)
        {
            //Queue a tutorial to be shown
            if (collider.tag.ToLower().Equals(tagOfCollider.ToLower()))
            {
                Tutorial t = tutorial.GetComponent<Tutorial>();

                if (t != null)
                {
                    TutorialManager.Instance.Queue(t);

                    if (destroyOnCollision)
                    {
                        // Destroy is carried out at the end of the frame, so the kill step below
                        // still runs in this call.
                        Destroy(GameObject);
                    }
                }
            }
        }

        //destroy a tutorial on enter
        if (onEnterDestroyTutorial != null)
        {
            if (collider.tag.ToLower().Equals(tagOfCollider.ToLower()))
            {
                Tutorial t = onEnterDestroyTutorial.GetComponent<Tutorial>();

                if (t != null)
                {
                    t.InstantKill();
                    if (destroyOnCollision)
                    {
                        Destroy(GameObject);
                    }
                }
            }
        }
    }

    #endregion Private Methods
}
