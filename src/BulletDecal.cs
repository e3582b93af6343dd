/*
 * Places a copy of Decal where a ray hit, facing along the ray and parented to the struck object.
 */
using UnityEngine;

public class BulletDecal : MonoBehaviour {
	public GameObject Decal;

	public void Add(Ray ray, RaycastHit hit) {
		GameObject decal = Instantiate(Decal, hit.point, Quaternion.identity) as GameObject;
		decal.transform.forward = ray.direction;
		decal.transform.parent = hit.collider.transform;
	}
}
