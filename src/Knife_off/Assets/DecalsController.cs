/*
 * Holds one decals object reference for the inspector and has no behaviour.
 */
using UnityEngine;

public class DecalsController : MonoBehaviour
{
    public GameObject Decals;

}
