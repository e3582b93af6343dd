/*
 * Drags a rigidbody with the mouse through a spring joint. A press whose ray hits layer 9 attaches
 * the joint to that body. While the button is held, the joint follows the cursor's hit point each
 * frame, and release detaches it. The body's mass rises by 0.4 on grab and falls by 0.4 on
 * release, so the two steps must stay paired.
 */
using UnityEngine;

public class RagdollController : MonoBehaviour
{
	public static RagdollController Instance;

	public int LayerMask;

	public Transform Joint;
	public bool IsActive;
	public Rigidbody body;
	public Vector3 JointPosition;
	public LayerMask Mask;
	public bool IsDisable;
	public bool IsChain = true;
	public float Radius;

	public void Awake() {
		Instance = this;
	}

	public Vector3 StartPoint;

	private Vector3 _lastPoint;
	
	private void Update()
	{
		if (IsDisable) {
			return;
		}
		RaycastHit hit;
		if (Input.GetMouseButtonDown(0))
		{
			Ray camRay = Camera.main.ScreenPointToRay(Input.mousePosition);
			if (Physics.Raycast(camRay, out hit, 1000, Mask)) {
				if (hit.collider.gameObject.layer == 9) {
					Vector3 position = hit.point;
					Joint.transform.position = position;
					Joint.GetComponent<SpringJoint>().connectedBody = hit.rigidbody;
					Joint.gameObject.SetActive(true);
					StartPoint = position;
					body = hit.rigidbody;
					body.mass+=0.4f;
					IsActive = true;
				}
			}
		}
		if (Input.GetMouseButtonUp(0))
		{
			if (IsActive) {
				IsActive = false;
				Joint.GetComponent<SpringJoint>().connectedBody = null;
				Joint.gameObject.SetActive(false);
				body.mass-=0.4f;
			}
		}
		if (IsActive) {
			Ray camRay = Camera.main.ScreenPointToRay(Input.mousePosition);
			if (Physics.Raycast(camRay, out hit, 1000, 0x0400)) {
				if (IsChain) {
					// Radius is compared with the squared distance, so a Radius of 4 keeps the
					// joint within 2 units of StartPoint; beyond that it stays at the last
					// accepted point.
					if ((StartPoint - hit.point).sqrMagnitude > Radius){
						Joint.position = _lastPoint;
					} else {
						_lastPoint = hit.point;
						Joint.position = hit.point;
					}
				} else {
					_lastPoint = hit.point;
					Joint.position = hit.point;
				}
				JointPosition = Joint.position;
			}
		}
	}

}
