using UnityEngine;
using System.Collections;

/// <summary>
/// Moves the ball by writing rb.velocity from ballSpeed_X and ballSpeed_Y. Every bounce and speed
/// change must go through SetBallSpeed, or the physics result is kept instead.
/// </summary>
public class BallScript : MonoBehaviour {

    private Rigidbody rb;
  
    public float defaultBallSpeed_X = 1f;
    public float ballSpeed_X;
    public float ballSpeed_Y;
    public float maxBallSpeed_Y = 2f;
    public float maxBallSpeed_X = 10f;
    private Vector3 ballSpeed;

    public GameController gameController;

    //speed increase values
    public float speedIncreaseWaitTime;
    public float speedIncreaseIncrement;

	//local variables for squash and stretch
	private Vector3 defaultScale;
	public float squashStretch;
	public float squashTime;
	private bool squashing;
	private float squashCounter;
	private Vector3 squashScale;
	private Vector3 stretchScale;

    //materials for paddle collision flashes
    public Material blueMat;
    public Material redMat;
    private Material defaultMat;

    //sound controller
    public SoundScript sound;

    void Start()
    {
        rb = GetComponent<Rigidbody>();

        defaultScale = transform.localScale;
        // Squash is tall and thin, and stretch is long along local z. With squashStretch 1.5 and a
        // unit ball, squash is (1, 1.5, 0.667) and stretch is (1, 0.667, 1.5). squashStretch must
        // not be zero.
        squashScale = new Vector3(defaultScale.x, defaultScale.y*squashStretch, defaultScale.z/squashStretch);
        stretchScale = new Vector3(defaultScale.x, defaultScale.y/squashStretch, defaultScale.z*squashStretch);

        defaultMat = GetComponent<Renderer>().material;
    }

    void Update()
	{
        if(rb.velocity.magnitude > 0)
        {
            // Points local z along the travel direction, so the z-elongated stretchScale lines up
            // with motion.
            transform.LookAt(transform.position + rb.velocity);
        }

		if (squashing) 
		{
			CheckSquash ();
		}
    }

    public void StartBall()
    {
        rb.isKinematic = false;

        ballSpeed_Y = Random.Range(-(maxBallSpeed_Y), maxBallSpeed_Y);
        // The int overload excludes the max, so this gives 0 or 1: an even chance of serving left
        // or right.
        float rand = Random.Range(0,2);

        if (rand == 0)
        {
            ballSpeed_X = -defaultBallSpeed_X;
        }
        else
        {
            ballSpeed_X = defaultBallSpeed_X;
        }

		transform.localScale = stretchScale;
        SetBallSpeed();
        StartCoroutine(WaitToIncreaseSpeed());
    }

    //after set amount of seconds, increase x-speed of ball and check again, until a max speed is reached.
    IEnumerator WaitToIncreaseSpeed()
    {
        yield return new WaitForSeconds(speedIncreaseWaitTime);
        // Each step moves the speed further from zero. With speed 1, increment 0.5 and max 10, the
        // cap is reached after 18 steps. The coroutine restarts itself until then, and
        // StopAllCoroutines in Reset ends it.
        if (ballSpeed_X > 0)
        {
            ballSpeed_X += speedIncreaseIncrement;
        }
        else if (ballSpeed_X < 0)
        {
            ballSpeed_X -= speedIncreaseIncrement;
        }

        if (Mathf.Abs(ballSpeed_X) >= maxBallSpeed_X)
        {
            ballSpeed_X = Mathf.Sign(ballSpeed_X) * maxBallSpeed_X;
        }
        else
        {
            StartCoroutine(WaitToIncreaseSpeed());
        }
        SetBallSpeed();
    }

    void OnCollisionEnter(Collision c)
    {
        switch (c.gameObject.tag)
        {
            case "Wall":
                BounceOnWall();
                break;
            case "Paddle":
                BounceOnPaddle(c.transform);
                break;
        }
    }

    //flips y-speed when wall is hit. Cannot have y=0 so adds small modifier if 0
    void BounceOnWall()
    {
		Squash ();
        if (ballSpeed_Y == 0)
        {
            ballSpeed_Y = 1;
        }
        ballSpeed_Y = -ballSpeed_Y;
        SetBallSpeed();

        // Above the origin counts as the top wall. This picks which of the two wall clips plays.
        if (transform.position.y > 0)
            sound.PlayClip("topWall");
        else
            sound.PlayClip("bottomWall");
    }

    //switches x-velocity and calculates y-velocity relative to paddle
    void BounceOnPaddle(Transform paddle)
    {
		Squash ();
        if (paddle.name == "BluePaddle")
        {
            GetComponent<Renderer>().material = blueMat;
        }
        else if (paddle.name == "RedPaddle")
        {
            GetComponent<Renderer>().material = redMat;
        }

        // Only the sign of x flips, so the speed gained so far is kept. y is replaced by where the
        // ball met the paddle.
        ballSpeed_X = -ballSpeed_X;
        ballSpeed_Y = CalculatePaddleBounce(paddle);
        SetBallSpeed();

        // Called after the velocity is set. It only changes paddle layers and fires sparks.
        gameController.SetPaddleLayers(paddle, transform);
        sound.PlayClip("paddle");
    }

    float CalculatePaddleBounce(Transform paddle)
    {
        float bounce = 0;

        //calculate fraction of paddle length at which ball hit
        bounce = (transform.position.y - paddle.position.y) / (paddle.localScale.y / 2);
        bounce *= 2; //get bounce range to -2 to 2... this should help when translating to real speeds

        //clamp bounce values to +/- 1, so a ball cannot go faster than it did after speed increase.
        bounce = Mathf.Clamp(bounce, -1, 1);

        bounce *= maxBallSpeed_Y;
        return bounce;
    }

    //method to actually move ball
    void SetBallSpeed()
    {
        rb.velocity = new Vector3(ballSpeed_X, ballSpeed_Y, 0);
    }
		
    /// <summary>
    /// Base BallScript 'kill' function
    /// </summary>
    public void Reset()
    {
        // Kinematic stops physics movement until StartBall. Stopping coroutines ends the speed
        // ramp, so the next serve starts at defaultBallSpeed_X.
        GetComponent<Rigidbody>().isKinematic = true;
        transform.position = Vector3.zero;
        transform.rotation = Quaternion.identity;
		transform.localScale = defaultScale;
        GetComponent<Renderer>().enabled = true;
        GetComponent<Renderer>().material = defaultMat;
        StopAllCoroutines();
    }

    //makes the ball act like it's no longer there
    public void End()
    {
        GetComponent<Rigidbody>().isKinematic = true;
        GetComponent<Renderer>().enabled = false;
    }

	public void Squash()
	{
		squashing = true;
		squashCounter = Time.time;
	}

	void CheckSquash()
	{
		bool finished = false;
		// perc runs 0 to 1 over squashTime, and sin(perc*pi) peaks at 1 halfway. Full squash comes
		// at mid-time and the ball eases back to stretch. squashTime must be above zero.
		float perc = (Time.time - squashCounter) / squashTime;
		if (perc >= 1f)
		{
			finished = true;
		}

		perc = Mathf.Sin(perc * Mathf.PI);
		transform.localScale = Vector3.Lerp (stretchScale, squashScale, perc);

		// Snaps exactly to stretchScale, since the last frame's perc can overshoot 1 and leave a
		// partial squash.
		if (finished)
		{ 
			transform.localScale = stretchScale;
			squashing = false;
		}

	}

}
