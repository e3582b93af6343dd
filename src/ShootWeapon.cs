/*
 * Counts ammo; emptying the clip refills it at once and blocks shooting until ReloadTime seconds
 * have passed.
 */
using UnityEngine;

public class ShootWeapon : MonoBehaviour {
	public GameObject EffectRoot;
	public GameObject DualEffectRoot;
	public int AmmoClip;
	public int Ammo;
	public float ReloadTime;
	private float _lastReload;

	public bool IsCanShoot {
		get { return Ammo>0 && _lastReload<Time.time;}
	}

	public void Shoot() {
		Ammo--;
		if (Ammo<=0) {
			Ammo = AmmoClip;
			_lastReload = Time.time + ReloadTime;
		}
	}
}
