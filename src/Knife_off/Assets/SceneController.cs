/*
 * Links an attached UICheckbox to scene state: checked shows OnActiveState, enables the ragdoll
 * and disables the weapon, and unchecked does the reverse. Without a checkbox nothing is hooked.
 */
using UnityEngine;

public class SceneController : MonoBehaviour
{
    public GameObject OnActiveState;
    public GameObject OnDeactiveState;

    public WeaponController Weapon;
    public RagdollController Ragdoll;

    private void Start()
    {
        var checkbox = GetComponent<UICheckbox>();
        if (checkbox != null)
            checkbox.onStateChange += OnActivateDelegate;
    }

    private void OnActivateDelegate(bool isActive)
    {
        OnActiveState.SetActive(isActive);
        OnDeactiveState.SetActive(!isActive);

        Ragdoll.IsDisable = !isActive;
        Weapon.IsDisable = isActive;
    } 
}
