/*
 * Turns left-button press and release into static world positions and raycast events from the main
 * camera. Subscribers receive the ray and hit, and they must unsubscribe themselves because static
 * delegates outlive components.
 */
using System;
using UnityEngine;

public class InputController : MonoBehaviour
{
    public static Vector3 MouseDownPosition = Vector3.zero;
    public static Vector3 MouseUpPosition = Vector3.zero;

    public static InputController Instance;

    public static Action<Ray, RaycastHit> OnMouseDown;
    public static Action<Ray, RaycastHit> OnMouseUp;

    public LayerMask Mask;

    public void Awake()
    {
        Instance = this;
    }

    public void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // Depth is the camera's distance to z = 0, so with the camera facing +z the point lies
            // on that plane.
            MouseDownPosition = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, 
                Input.mousePosition.y, -Camera.main.transform.position.z));

            var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (OnMouseDown != null)
                if (Physics.Raycast(ray, out hit, 1000, Mask))
                    if (hit.collider.gameObject.layer != 13)
                        OnMouseDown(ray, hit);
        }

        if (Input.GetMouseButtonUp(0))
        {
            MouseUpPosition = Camera.main.ScreenToWorldPoint(new Vector3(
                Input.mousePosition.x, Input.mousePosition.y, -Camera.main.transform.position.z));

            var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (OnMouseUp != null)
                if (Physics.Raycast(ray, out hit, 1000, Mask))
                    if (hit.collider.gameObject.layer != 13)
                        OnMouseUp(ray, hit);
        }
    }
}
