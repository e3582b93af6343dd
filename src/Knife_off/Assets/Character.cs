/*
 * Plain data holder for a character's head, bones, decals and attached weapons.
 */
using System.Collections.Generic;
using UnityEngine;

public class Character : MonoBehaviour
{
	public Transform Head;
	public Transform[] Bones;
	public GameObject[] Decals;
	public GameObject[] DetalsGroup;
	public List<GameObject> Weapons = new List<GameObject>();
}
