/*
 * A thrown weapon that, on start, jitters its rotation within plus or minus RandomAngle per axis
 * and spins with a torque jittered by randomTorqueFactor. Hitting layer 9 plays a scream, spawns
 * blood and pays Coins, then either sticks to the hit object or, with DontStuck, is destroyed
 * after a delay. Any other hit destroys it after two seconds.
 */
using UnityEngine;

public class ThrowingWeapon : MonoBehaviour {
	public bool IsExplosive;
	public bool DontStuck;
	public bool NeedForward;

	public Vector3 RandomAngle;
	public Vector3 turque;
	public int Coins;

	public Vector3 randomTorqueFactor = Vector3.zero;

	public void Start() {
		Vector3 angle = transform.eulerAngles;
		angle.x = Random.Range(angle.x-RandomAngle.x, angle.x+RandomAngle.x);
		angle.y = Random.Range(angle.y-RandomAngle.y, angle.y+RandomAngle.y);
		angle.z = Random.Range(angle.z-RandomAngle.z, angle.z+RandomAngle.z);
		transform.eulerAngles = angle;

		Vector3 _turque = turque;
		// With a zero factor the torque is exactly turque; for example, a turque.y of 10 and a
		// factor.y of 2 give a y between 8 and 12.
		if (randomTorqueFactor != Vector3.zero) {
			_turque.x = Random.Range(_turque.x-randomTorqueFactor.x, _turque.x+randomTorqueFactor.x);
			_turque.y = Random.Range(_turque.y-randomTorqueFactor.y, _turque.y+randomTorqueFactor.y);
			_turque.z = Random.Range(_turque.z-randomTorqueFactor.z, _turque.z+randomTorqueFactor.z);
		}
		rigidbody.AddTorque(_turque, ForceMode.Acceleration);
	}

	void OnCollisionEnter(Collision collision)
	{
		if(collision.collider.gameObject.layer == 9){
			GameObject target = collision.gameObject;
			if (target) {
				Sounds.PlayScream();

				WeaponController.AddBloodEffect (collision.contacts [0].point);
				if (!DontStuck) {
					Stuck (collision.collider.gameObject, collision.contacts [0].point, collision.contacts [0].normal);
				} else {
					if (IsExplosive) {
						WeaponController.AddExplosiveEffect(collision.contacts[0].point);
						// Invoke calls by method name, so renaming DestroyWeapon breaks these
						// timers without a compile error.
						Invoke("DestroyWeapon", 0.1f);
					} else {
						Invoke("DestroyWeapon", 2f);
					}
				}
				GameController.Instance.AddCoins(Coins);
			} else {
				Invoke("DestroyWeapon", 2f);
			}
		}
		else {
			Invoke("DestroyWeapon", 2f);
		}
	}


	public void Stuck(GameObject target, Vector3 point, Vector3 normal) {
		GameController.Character.Weapons.Add(gameObject);
		transform.parent = target.transform;
		// Kinematic and without an enabled collider, it moves with its new parent and raises no
		// further collisions.
		rigidbody.isKinematic = true;
		collider.enabled = false;
	}

	public void DestroyWeapon() {
		Destroy(gameObject);
	}
}
