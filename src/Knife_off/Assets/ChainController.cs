/*
 * Breaks the ragdoll's chains on click. InputController's static mouse-up event delivers the hits,
 * and a hit on a "chain"-tagged object removes that object from its side's list and destroys it.
 * Once neither side stays whole, RagdollController.Instance.IsChain is set false. The handler is
 * attached in Start and detached in OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChainController : MonoBehaviour
{
    public List<GameObject> LeftChains;
    public List<GameObject> RightChains;

    public static ChainController Instance;
    
    public bool IsChain
    {
        // False only when both sides contain a null slot; for example, left [a, null] with right
        // [c, d] still returns true.
        get
        {
            var isLeftChain = true;
            for (var i = 0; i < LeftChains.Count; i++)
                if (LeftChains[i] == null)
                    isLeftChain = false;

            if (isLeftChain)
                return true;

            for (var i = 0; i < RightChains.Count; i++)
                if (RightChains[i] == null)
                    return false;

            return true;
        } 
    }

    public void Awake()
    {
        Instance = this;
    }

    public void Start()
    {
        InputController.OnMouseUp += OnUp;
    }

    public void OnDestroy()
    {
        InputController.OnMouseUp -= OnUp;
    }

    public void OnUp(Ray ray, RaycastHit hit)
    {
        if (hit.collider.tag == "chain")
        {
            DestroyChain(hit.collider.gameObject);
                
            if (!IsChain)
                RagdollController.Instance.IsChain = false;
        }
    }

    private void DestroyChain(GameObject chain)
    {
        if (LeftChains.Contains(chain))
        {
            // The slot is nulled rather than removed so that IsChain sees the break, and the
            // remaining chains on that side drop to mass 0.1.
            LeftChains[LeftChains.IndexOf(chain)] = null;

            for (var i = 0; i < LeftChains.Count; i++)
                if (LeftChains[i] != null)
                    LeftChains[i].rigidbody.mass = 0.1f;
        }

        if (RightChains.Contains(chain))
        {
            RightChains[RightChains.IndexOf(chain)] = null;

            for (var i = 0; i < RightChains.Count; i++)
                if (RightChains[i] != null)
                    RightChains[i].rigidbody.mass = 0.1f;
        }
        
        Destroy(chain);
    }
}
