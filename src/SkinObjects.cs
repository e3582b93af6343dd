/*
 * Shows one detail object of the character and hides the rest; an out-of-range index, say 5 with
 * three objects, hides them all.
 */
using UnityEngine;

public class SkinObjects : SkinBase {
	public int ModelDetalsGroup;
	public override void Apply ()
	{
		GameObject[] objects = GameController.Character.DetalsGroup;
		if (objects == null || objects.Length == 0) {
			return;
		}
		foreach(GameObject o in objects) {
			o.SetActive(false);
		}
		if (objects.Length > ModelDetalsGroup && ModelDetalsGroup >=0) {
			objects[ModelDetalsGroup].SetActive(true);
		}
	}
}
