/*
 * Sets up the shutter and window animations from the windowState chosen in the inspector. Open
 * plays the shutter, OpenAnimated also enables the child WindowAnimation, and Closed leaves both
 * off.
 */
using UnityEngine;

public class MarkiseAnimation : MonoBehaviour
{
    public enum WindowState
    {
        Open,
        Closed,
        OpenAnimated
    }

	private UnityEngine.Animation shutter;
    private WindowAnimation windowAnim;
    public WindowState windowState = WindowState.Closed;
	// Use this for initialization
	void Awake () 
    {
        // Both lookups go by child name or type; if either is missing, the field stays null and
        // Start fails when it uses it.
        shutter = gameObject.transform.FindChild("WindowshuttersModel02").animation;
        windowAnim = GetComponentInChildren<WindowAnimation>();
	}

    void Start()
    {
        switch (windowState)
        {
            case WindowState.Open:
                shutter.playAutomatically = true;
    			shutter.Play();
                windowAnim.enabled = false;
                break;
            
            case WindowState.Closed:
                shutter.playAutomatically = false;
                windowAnim.enabled = false;
                break;

            case WindowState.OpenAnimated:
                shutter.playAutomatically = true;
                shutter.Play();
                windowAnim.enabled = true;
                break;

            default:
                break;
        }
    }
}
