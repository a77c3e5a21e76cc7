/*
 * Hides this object's renderer once, when the component starts.
 */
using UnityEngine;

public class InvisibleOnLoad : MonoBehaviour {

	void Start()
	{
		GetComponent<Renderer>().enabled = false;
	}

	void Update()
	{
		
	}
}
