/*
 * Static sound helpers that play through the Source of the most recently awakened instance; each
 * returns the played clip's length in seconds.
 */
using UnityEngine;

public class Sounds : MonoBehaviour {
	public static Sounds Instance;
	public AudioSource Source;
	public AudioClip ThrowSound;
	public AudioClip[] ScreamSounds;
	public AudioClip ShootSound;
	public AudioClip Explosive;

	public void Awake() {
		Instance = this;
	}

	public static float Play(AudioClip clip) {
		Instance.Source.PlayOneShot(clip);
		return clip.length;
	}

	public static float PlayThrow() {
		return Play(Instance.ThrowSound);
	}

	public static float PlayScream() {
		// Random.Range with ints excludes the upper bound, so any index of ScreamSounds can be
		// picked.
		return Play(Instance.ScreamSounds[Random.Range(0,Instance.ScreamSounds.Length)]);
	}
	public static float PlayShoot() {
		return Play(Instance.ShootSound);
	}

	public static float PlayExplosive() {
		return Play(Instance.Explosive);
	}
}
