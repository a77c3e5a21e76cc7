/*
 * Pulls each baby transform from its recorded start to this object's position over moveTime
 * seconds, starting half a second after Begin, then deactivates this object.
 */
using UnityEngine;
using System.Collections;

public class Converge : MonoBehaviour
{
	public Transform[] baby;
	public Vector3[] start;
	float startTime;
	public float moveTime;
	bool going;
	bool firstTime = true;
	// Use this for initialization
	void Start ()
	{

	}
	IEnumerator WaitToStart()
	{
		yield return new WaitForSeconds(.5f);
		startTime = Time.time;
		going = true;
	}
	public void Begin()
	{
		if(firstTime)
		{
			firstTime = false;
			for(int x = 0; x < baby.Length; x++)
			{
				// Captured only on the first call, so later calls replay from the original
				// positions.
				start[x] = baby[x].position;
			}
		}
		for(int x = 0; x < baby.Length; x++)
		{
			baby[x].position = start[x];
		}
		StartCoroutine(WaitToStart());
	}
	// Update is called once per frame
	void Update ()
	{
		if(going)
		{
			float c = (Time.time - startTime)/moveTime;
			for(int x = 0; x < baby.Length; x++)
			{
				// Lerp clamps c, so the final frame lands exactly on this object's position.
				baby[x].position = Vector3.Lerp(start[x], transform.position, c);
			}
			if(c >= 1)
			{
				going = false;
				gameObject.active = false;
			}
		}
	}
}
