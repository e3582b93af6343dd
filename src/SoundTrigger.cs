/*
 * Plays one scream on the first collision with layer 9, and is rearmed each time the object is
 * enabled.
 */
using UnityEngine;

public class SoundTrigger : MonoBehaviour {
	private bool _isPlaying;

	public void OnEnable() {
		_isPlaying = false;
	}
	void OnCollisionEnter(Collision collision) {
		if (!_isPlaying) {
			if (collision.collider.gameObject.layer == 9) {
				Sounds.PlayScream();
				_isPlaying = true;
			}
		}
	}
}
