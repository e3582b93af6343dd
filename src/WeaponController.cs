/*
 * Runs the selected weapon when InputController reports a mouse release, acting only on hits
 * against layers 9 and 12. A layer 9 hit sets the static Zombie flag. That flag decides coin
 * rewards, blood and decal choice, and the spawn and target points that Throw reads. Update
 * records where the press began and hides the Mace and Peak roots once their animations end. Set
 * swaps the weapon by loading a prefab from Resources.
 */
using AnimationOrTween;
using UnityEngine;

[System.Serializable]
public enum WeaponType {
	Throw,
	Mace,
	Peak,
	Shoot
}

public class WeaponController : MonoBehaviour {
	public BulletDecal WallDecals;
	public BulletDecal CharacterDecals;
	public static WeaponController Instance;

	[HideInInspector]
	public bool IsDisable;
	public static bool Zombie;
	public GameObject BloodEffect;
	public GameObject BloodFountainEffect;
	public GameObject ShootEffect;
	public GameObject ExplosiveEffect;
	public WeaponType CurrentWeapon;
	public LayerMask Mask;

	private Vector3 _downPos;

	public Animation MaceAnim;
	public Animation PeakAnim;
	public GameObject MaceRoot;
	public GameObject PeakRoot;
	public GameObject ShootRoot;

	public GameObject ThrowPrefab;
	public GameObject PeakObject;
	public GameObject MaceObject;
	public ShootWeapon ShootObject;

	public int WeaponCoins = 4;

	public void Awake() {
		Instance = this;
	}
	// Use this for initialization
	public void Start () {
		// Subscribed here and removed in OnDestroy, so a destroyed controller no longer receives
		// releases.
		InputController.OnMouseUp += OnUp;
	}

	public void OnDestroy () {
		InputController.OnMouseUp -= OnUp;
	}

	// Update is called once per frame
	public void Update () {
		if (IsDisable) {
			return;
		}

		if (Input.GetMouseButtonDown(0)) {
			// Start of the press; Throw compares it with the release position to tell a drag from
			// a click.
			_downPos = Input.mousePosition;
		}

		if (!MaceAnim.isPlaying && MaceRoot.activeSelf) {
			MaceRoot.SetActive(false);
		}
		
		if (!PeakAnim.isPlaying && PeakRoot.activeSelf) {
			PeakRoot.SetActive(false);
		}
	}

	public void OnUp(Ray ray, RaycastHit hit) {
		if (IsDisable) {
			return;
		}
		Zombie = false;
		if (hit.collider.gameObject.layer == 9) {
			Zombie = true;
		}
		if(hit.collider.gameObject.layer == 12 || hit.collider.gameObject.layer == 9){
			Vector3 upPos = InputController.MouseUpPosition;
			switch (CurrentWeapon) {
			case WeaponType.Throw:
				// Off layer 9, the throw starts from the release point moved to z -1; on layer 9
				// the hit point is passed instead, and Throw treats it as the target.
				upPos.z = -1;
				if (Zombie) {
					upPos = hit.point;
				}
				Throw (upPos);
				break;
			case WeaponType.Mace:
				upPos.z = 0f;
				MaceRoot.transform.position = upPos;
				MaceRoot.SetActive(true);
				MaceAnim.Play();
				if (Zombie) {
					GameController.Instance.AddCoins (WeaponCoins);
				}
				break;
			case WeaponType.Peak:
				upPos.z = 0f;
				PeakRoot.transform.position = upPos;
				PeakRoot.SetActive(true);
				PeakAnim.Play();
				if (Zombie) {
					GameController.Instance.AddCoins (WeaponCoins);
				}
				break;
			case WeaponType.Shoot:
				// IsCanShoot is false during the reload window that Shoot starts when the clip
				// empties.
				if (ShootObject.IsCanShoot) {
					Sounds.PlayShoot();
					ShootObject.Shoot();
					NGUITools.AddChild(ShootObject.EffectRoot,ShootEffect);
					if (ShootObject.DualEffectRoot != null) {
						NGUITools.AddChild(ShootObject.DualEffectRoot,ShootEffect);
					}
					if (Zombie) {
						Sounds.PlayScream();
						GameController.Instance.AddCoins (WeaponCoins);
						// Blood is placed at the hit collider's transform position, not at
						// hit.point.
						AddBloodEffect(hit.collider.transform.position);
						Vector3 rot = hit.point;
						// Negating x and z turns the aim point half a circle around the world y
						// axis; for example, (2,1,5) becomes (-2,1,-5).
						rot.x = -rot.x;
						rot.z = -rot.z;
						ShootRoot.transform.LookAt(rot);
						CharacterDecals.Add(ray, hit);
					} else {
						WallDecals.Add(ray,hit);
						ShootRoot.transform.LookAt(hit.point);
					}
				}
				break;
			}
		}
	} 
	
	public void Throw(Vector3 position) {
		Sounds.PlayThrow ();
		// By default the weapon flies from the given point toward the character's head; for a
		// layer 9 hit it flies toward that point from a random x in [-1,1] at z -3.
		Vector3 targetPos = GameController.Character.Head.position;
		if (Zombie) {
			targetPos = position;
			position = new Vector3(Random.Range(-1f,1f),0,-3);
		}
		Vector3 direction;
		// A drag longer than 25 pixels aims along the screen-space drag direction, whose z is
		// zero, instead of at the target.
		if ((Input.mousePosition-_downPos).magnitude>25) {
			direction = (Input.mousePosition-_downPos).normalized;
		} else {
			direction = (targetPos - position).normalized;
		}
		float distance = Vector3.Distance (position, targetPos);
		Vector3 torque = Vector3.zero;
		// This term is added to the launch force, not applied as torque: a distance of 5 adds 175
		// to 225 on y to the direction scaled by 290.
		torque.y += distance * Random.Range (35f, 45f);
		
		GameObject newWeapon = Instantiate (ThrowPrefab) as GameObject;
		newWeapon.transform.position = position;
		
		newWeapon.rigidbody.AddForce (direction * 290f + torque, ForceMode.Acceleration);
		ThrowingWeapon tw = newWeapon.GetComponent<ThrowingWeapon> ();
		tw.Coins = WeaponCoins;
		if (tw.NeedForward) {
			newWeapon.transform.forward = direction;
		}
	}

	public void Set(string name,WeaponType type, int coins) {
		CurrentWeapon = type;
		WeaponCoins = coins;
		// Throw keeps only the prefab, which is instantiated on each throw; the other types
		// destroy the previous instance and parent a new one.
		switch (type) {
		case WeaponType.Throw:
			ThrowPrefab = Resources.Load ("Weapons/"+name) as GameObject;
			break;
		case WeaponType.Mace:
			Destroy(MaceObject);
			MaceObject = Resources.Load("Weapons/"+name) as GameObject;
			MaceObject = NGUITools.AddChild(MaceAnim.gameObject, MaceObject);
			break;
		case WeaponType.Peak:
			Destroy(PeakObject);
			PeakObject = Resources.Load("Weapons/"+name) as GameObject;
			PeakObject = NGUITools.AddChild(PeakAnim.gameObject, PeakObject);
			break;
		case WeaponType.Shoot:
			if (ShootObject != null) {
				Destroy(ShootObject.gameObject);
			}
			GameObject obj = Resources.Load("Weapons/"+name) as GameObject;
			ShootObject = NGUITools.AddChild(ShootRoot,obj).GetComponent<ShootWeapon>();
			break;
		}
	}
	
	public static void AddBloodEffect(Vector3 pos) {
		// These static helpers use Instance, so they need a WeaponController that has run Awake.
		Instantiate(Instance.BloodEffect,pos,Quaternion.identity);
	}
	
	public static void AddBloodFountainEffect(Vector3 pos) {
		Instantiate(Instance.BloodFountainEffect,pos,Quaternion.identity);
	}

	public static void AddExplosiveEffect(Vector3 pos) {
		Instantiate(Instance.ExplosiveEffect,pos,Quaternion.identity);
		Sounds.PlayExplosive();
	}
}
