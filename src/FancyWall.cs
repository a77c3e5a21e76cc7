/*
 * Animates a line ribbon on a wall when the ball hits it. The collision builds a five-point line
 * whose middle point sits at the ball's x offset from the wall. Update then moves that point out
 * by bounceDistance and back over bounceTime, and afterwards the line collapses to two points.
 */
using UnityEngine;

public class FancyWall : MonoBehaviour {

	public LineRenderer ribbon;
	public float bounceTime;
	public float bounceDistance;
	public float bounceWidth;
	private float bounceCounter;
	private bool bouncing;

	private Vector3 defaultPos;
	private Vector3 startPos;
	private Vector3 endPos;
	private Vector3 hitStart;
	private Vector3 hitEnd;

	void Start()
	{
		defaultPos = ribbon.transform.position;
		startPos = new Vector3(-transform.localScale.x/2, 0, 0);
		endPos = new Vector3(8.3f,0,0);
	}

	void Update()
	{
		if (bouncing)
		{
			CheckBounce();
		}
	}

	void OnCollisionEnter(Collision c)
	{
		if (c.gameObject.tag == "Ball")
		{
			StartBounce(c.transform);
		}
	}

	void StartBounce(Transform ball)
	{
		bouncing = true;
		bounceCounter = Time.time;
		ribbon.SetVertexCount(5);
		ribbon.SetPosition(4, endPos);
		hitStart = new Vector3(ball.position.x - transform.position.x, 0, 0);
		ribbon.SetPosition (2, hitStart);
		Vector3 widthLeft = new Vector3(hitStart.x - (bounceWidth/2), 0,0);
		ribbon.SetPosition(1, widthLeft);
		Vector3 widthRight = new Vector3(hitStart.x + (bounceWidth/2), 0,0);
		ribbon.SetPosition(3, widthRight);
		hitEnd = new Vector3(hitStart.x, hitStart.y + bounceDistance, 0);
	}

	void CheckBounce()
	{
		float perc = (Time.time - bounceCounter) / bounceTime;
		bool finished = false;
		if (perc >= 1)
		{
			finished = true;
		}
		// The sine of perc times π rises from 0 to 1 at the midpoint and falls back to 0, so the
		// middle vertex returns to hitStart; at perc 0.5 it sits at hitEnd.
		perc = Mathf.Sin(perc * Mathf.PI);
		Vector3 bouncePos = Vector3.Lerp (hitStart, hitEnd, perc);
		ribbon.SetPosition (2, bouncePos);
		if (finished)
		{
			EndBounce ();
		}
	}

	void EndBounce()
	{
		bouncing = false;
		ribbon.SetVertexCount(2);
		ribbon.SetPosition (1, endPos);
	}
}
