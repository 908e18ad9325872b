/*
 * Flips the mesh visibility of any collider tagged "Button" each time it enters this trigger.
 */
using UnityEngine;
using System.Collections;

public class SettingsVisible : MonoBehaviour {
	
	Stack visibilityCheck;
	
	void OnTriggerEnter(Collider other)
	{
		if(other.tag == "Button")
		{
			other.GetComponent<MeshRenderer>().enabled = !other.GetComponent<MeshRenderer>().enabled;
		}
	}
}
