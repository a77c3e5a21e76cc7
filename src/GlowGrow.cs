/*
 * Pulses a TextMesh by swelling its scale toward bigSize and back over time seconds while tinting
 * it toward endColor.
 */
using UnityEngine;

public class GlowGrow : MonoBehaviour {

	public float time;
	private Vector3 startSize;
	public Vector3 bigSize;
	private Color startColor;
	public Color endColor;
	private float startTime;

	void Start()
	{
		startSize = transform.localScale;
		startColor = GetComponent<TextMesh>().color;
		startTime = Time.time;
	}


	void Update()
	{
		float perc = (Time.time - startTime) / time;
		perc = Mathf.Sin(perc * Mathf.PI);
		transform.localScale = Vector3.Lerp (startSize, bigSize, perc);
		// Tripling makes the colour reach endColor once the sine passes one third, because
		// Color.Lerp clamps its factor.
		perc *= 3;
		GetComponent<TextMesh>().color = Color.Lerp(startColor, endColor, perc);
	}
}
