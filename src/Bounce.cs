/*
 * Keeps a ball bouncing inside ±boundX by ±boundY by reversing one velocity component when the
 * ball reaches a bound while moving outward, and makes both paddles follow the ball's height.
 */
using UnityEngine;

public class Bounce : MonoBehaviour {

	public Transform leftPaddle;
	public Transform rightPaddle;
	private Rigidbody rb;
	public Vector3 startVel;
	public float boundX;
	public float boundY;
	public float speed = 1;

	void Start()
	{
		rb = GetComponent<Rigidbody>();
		rb.velocity = startVel;
	}

	void Update()
	{
		Vector3 vel = rb.velocity;
		Vector3 pos = transform.localPosition;
		// Checking the direction stops the flip from repeating each frame while the ball is still
		// past the bound.
		if ((pos.x >= boundX && vel.x > 0) || (pos.x <= -boundX && vel.x < 0))
		{
			vel = new Vector3(-vel.x, vel.y, 0);
		}
		if ((pos.y >= boundY && vel.y > 0) || (pos.y <= -boundY && vel.y < 0))
		{
			vel = new Vector3(vel.x, -vel.y, 0);
		}
		rb.velocity = vel;

		leftPaddle.position = new Vector3(leftPaddle.position.x, transform.position.y, 0);
		rightPaddle.position = new Vector3(rightPaddle.position.x, transform.position.y, 0);
	}
}
