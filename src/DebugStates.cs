/*
 * Adds an empty per-frame Update, so the component does nothing.
 */
using UnityEngine;

public class DebugStates : MonoBehaviour {

	void Update () {
	}
}
