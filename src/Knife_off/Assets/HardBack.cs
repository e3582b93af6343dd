/*
 * On Escape key release, sends the OnBack method name as a message to Target, if one is set.
 */
using UnityEngine;

public class HardBack : MonoBehaviour {

    public GameObject Target;
    public string OnBack;


    public void Update ()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if (Target != null)
                Target.SendMessage(OnBack);
        }
            
	}
}
