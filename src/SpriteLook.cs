/*
 * Each frame sets its local Euler angles to the negation of its parent's.
 */
using UnityEngine;

public class SpriteLook : MonoBehaviour {
	public void Update() {
		transform.localEulerAngles = -transform.parent.localEulerAngles;
	}
}
