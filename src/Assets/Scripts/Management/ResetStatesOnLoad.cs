/*
 * Component that does no work; its Awake is empty.
 */
using UnityEngine;

public class ResetStatesOnLoad : MonoBehaviour {
	void Awake () {
	}
}
