/*
 * Runs the match flow in three stages. In the menu, both paddles slide between a Play and an Info
 * position. In play, a round loop serves the ball, moves the paddles from two input axes and
 * awards a point when the ball crosses a score line. At the end, a chain of timed messages leads
 * back to the menu. Update dispatches on gameOn during play and inMenu in the menu; during the end
 * sequence both flags are false. It drives BallScript through StartBall, Reset and End, and
 * BallScript calls back into SetPaddleLayers after each paddle hit.
 */
using UnityEngine;
using System.Collections;

public class GameController : MonoBehaviour {

    public GameObject gameField;
    public GameObject mainMenu;
    public GameObject infoMenu;
    public int winningScore = 9;
    public GameObject ball;
    private BallScript ballScript;
    public GameObject redPaddle;
    public GameObject bluePaddle;
    public float paddleSpeed = 5; //adjust for different speed
    /// <summary>
    /// RED and BLUE are the two values Score receives: a red point is false and a blue point is
    /// true.
    /// </summary>
    private static bool RED = false;
    private static bool P1 = false;
    private static bool BLUE = true;
    private static bool P2 = true;
    public int redScore;
    public int blueScore;
    public TextMesh redScoreText;
    public TextMesh blueScoreText;
    /// <summary>
    /// The ball scores once its x passes this distance from the origin on either side.
    /// </summary>
    public float scoreZoneRange = 5;
    public float paddleYRange;
    private Rigidbody red_rb;
    private Rigidbody blue_rb;
    private Rigidbody ball_rb;
    public bool playersSwapped;
    /// <summary>
    /// Swapping controls stays disabled until either unlockSwapTime seconds pass or the combined
    /// score reaches unlockSwapScore, whichever comes first.
    /// </summary>
    private bool swapLocked;
    private Vector3 blueStart;
    private Vector3 redStart;
    public float roundStartWaitTime = 3;
    public float unlockSwapTime = 30;
    public int unlockSwapScore = 2;
    public GameObject unlockSwapText;
    public float unlockSwapTextTime;
    public ParticleSystem redSparks;
    public ParticleSystem blueSparks;
    public ParticleSystem redExplosion;
    public ParticleSystem blueExplosion;
    private bool gameOn;
    private bool inMenu;
    /// <summary>
    /// R1 and B1 are the paddle positions marking the Play option; R2 and B2 mark the Info option.
    /// </summary>
    public Transform R1;
    public Transform R2;
    public Transform B1;
    public Transform B2;
    public MenuState menuState;
    public float menuSelectTime = 1f;
    private Vector3 redMenuStart;
    private Vector3 blueMenuStart;
    private float menuCounter;
    private string winner;
    public TextMesh winnerText;
    public TextMesh questionText;
    public TextMesh countdownText;
    /// <summary>
    /// WaitToNameWinner, WaitToQuestionWinner and WaitToEnd read indexes 0, 1 and 2, so this array
    /// needs at least three entries.
    /// </summary>
    public float[] endWaitTime;
    public GameObject ONE;

    /// <summary>
    /// AtPlay and AtInfo are resting states, the Towards states are slides in progress, and InInfo
    /// means the info screen is shown.
    /// </summary>
    public enum MenuState
    {
        AtPlay,
        AtInfo,
        InInfo,
        TowardsPlay,
        TowardsInfo
    };

    //sound controller reference
    private SoundScript sound;

    /// <summary>
    /// Caches the rigidbodies and the BallScript, and records the paddles' scene positions as serve
    /// positions before OpenMenu moves the paddles onto the menu markers.
    /// </summary>
    void Start()
    {
        sound = GetComponent<SoundScript>();
        red_rb = redPaddle.GetComponent<Rigidbody>();
        blue_rb = bluePaddle.GetComponent<Rigidbody>();
        ball_rb = ball.GetComponent<Rigidbody>();
        ballScript = ball.GetComponent<BallScript>();
        redStart = redPaddle.transform.position;
        blueStart = bluePaddle.transform.position;

        OpenMenu();
    }

    #region MENU & START GAME

    /// <summary>
    /// Places the paddles on the Play markers and sets AtPlay, so the menu always reopens with Play
    /// selected, including after the end sequence.
    /// </summary>
    void OpenMenu()
    {
		gameField.active = false;
        mainMenu.active = true;
        infoMenu.active = false;
        inMenu = true;
        redPaddle.GetComponent<Renderer>().enabled = true;
        bluePaddle.GetComponent<Renderer>().enabled = true;
        redPaddle.transform.position = R1.position;
        bluePaddle.transform.position = B1.position;
        menuState = MenuState.AtPlay;
    }

    /// <summary>
    /// Resets scores, texts, paddle positions, paddle layers and the ball, then starts the
    /// countdown and the swap-unlock timer side by side.
    /// </summary>
    void StartGame()
    {
        mainMenu.active = false;
        gameField.active = true;

        gameOn = true;
        inMenu = false;

        // Every game starts with swapping locked and with the default mapping of input axes to
        // paddles.
        swapLocked = true;
        playersSwapped = false;

        redScore = 0;
        redScoreText.text = redScore.ToString();
        blueScore = 0;
        blueScoreText.text = blueScore.ToString();

        redPaddle.GetComponent<Renderer>().enabled = true;
        bluePaddle.GetComponent<Renderer>().enabled = true;
        winnerText.GetComponent<Renderer>().enabled = false;
        questionText.GetComponent<Renderer>().enabled = false;

        redPaddle.transform.position = redStart;
        bluePaddle.transform.position = blueStart;
        bluePaddle.layer = LayerMask.NameToLayer("Default");
        redPaddle.layer = LayerMask.NameToLayer("Default");
        ballScript.Reset();
        sound.StartGamePan();

        StartCoroutine(WaitToStartRound(true));
        StartCoroutine(WaitToUnlockSwap());
    }

    /// <summary>
    /// If the score has already unlocked swapping, swapLocked is false here, so the unlock message
    /// is not shown a second time.
    /// </summary>
    IEnumerator WaitToUnlockSwap()
    {
        yield return new WaitForSeconds(unlockSwapTime);
        if (swapLocked)
        {
            UnlockSwap();
        }
    }

    /// <summary>
    /// The first round shows 3, then 2, then activates ONE and starts its Converge, serving after
    /// 4.5 s in total; later rounds wait roundStartWaitTime before serving.
    /// </summary>
    IEnumerator WaitToStartRound(bool firstRound = false)
    {
		if (firstRound)
		{
			countdownText.GetComponent<Renderer>().enabled = true;
			countdownText.text = "3";
			yield return new WaitForSeconds(1f);
			countdownText.text = "2";
			yield return new WaitForSeconds(1f);
			countdownText.GetComponent<Renderer>().enabled = false;
			ONE.active = true;
			ONE.GetComponent<Converge>().Begin();
			yield return new WaitForSeconds(2.5f);
		}
		else
		{
        	yield return new WaitForSeconds (roundStartWaitTime);
		}
        ballScript.StartBall();
    }

    #endregion

    void Update()
    {
		// Quit is checked before the state dispatch, so it works in the menu, in play and during
		// the end sequence.
		if (Input.GetButtonDown("Quit"))
		{
			Application.Quit();
		}

        if (gameOn)
        {
            CheckSwap();
            CheckPaddles();
            CheckBall();
        }
        else if (inMenu)
        {
            CheckMenu();
        }
    }

    void CheckMenu()
    {
        // Each press restarts the slide from wherever the paddles are now, so reversing mid-slide
        // moves them back smoothly instead of jumping.
        if (Input.GetButtonDown("MenuDown"))
        {
            if (menuState == MenuState.AtPlay || menuState == MenuState.TowardsPlay)
            {
                menuState = MenuState.TowardsInfo;
                menuCounter = Time.time;
                redMenuStart = redPaddle.transform.position;
                blueMenuStart = bluePaddle.transform.position;
                sound.PlayClip("menuScroll");
            }
        }
        if (Input.GetButtonDown("MenuUp"))
        {
            if (menuState == MenuState.AtInfo || menuState == MenuState.TowardsInfo)
            {
                menuState = MenuState.TowardsPlay;
                menuCounter = Time.time;
                redMenuStart = redPaddle.transform.position;
                blueMenuStart = bluePaddle.transform.position;
                sound.PlayClip("menuScroll");
            }
        }

        // perc grows from 0 without limit, but Vector3.Lerp clamps it to 1, so the paddles stop on
        // the markers; with menuSelectTime 1, after 0.25 s they are a quarter of the way there.
        float perc;
        if (menuState == MenuState.TowardsPlay)
        {
            perc = (Time.time - menuCounter) / menuSelectTime;
            redPaddle.transform.position = Vector3.Lerp(redMenuStart, R1.position, perc);
            bluePaddle.transform.position = Vector3.Lerp(blueMenuStart, B1.position, perc);

            if (perc >= 1f)
            {
                menuState = MenuState.AtPlay;
            }
        }

        if (menuState == MenuState.TowardsInfo)
        {
            perc = (Time.time - menuCounter) / menuSelectTime;
            redPaddle.transform.position = Vector3.Lerp(redMenuStart, R2.position, perc);
            bluePaddle.transform.position = Vector3.Lerp(blueMenuStart, B2.position, perc);

            if (perc >= 1f)
            {
                menuState = MenuState.AtInfo;
            }
        }

        // Submit does nothing while a slide is in progress, because only the three resting states
        // are handled.
        if (Input.GetButtonDown("Submit"))
        {
            sound.PlayClip("menuSelect");
            if (menuState == MenuState.AtInfo)
            {
                SetupInfoMenu();
            }
            else if (menuState == MenuState.AtPlay)
            {
                StartGame();
            }
            else if (menuState == MenuState.InInfo)
            {
                OpenMenu();
            }
        }
    }

    void SetupInfoMenu()
    {
        mainMenu.active = false;
        infoMenu.active = true;
        menuState = MenuState.InInfo;
    }

    #region INGAME methods

    /// <summary>
    /// Toggling trades which input axis drives which paddle in CheckPaddles.
    /// </summary>
    void CheckSwap()
    {
        if (Input.GetButtonDown("Swap") && !swapLocked)
        {
            playersSwapped = !playersSwapped;
        }
    }

    /// <summary>
    /// Unswapped, P1Paddle drives red and P2Paddle drives blue; swapped, the axes trade paddles.
    /// Each axis value is scaled by paddleSpeed and applied as purely vertical velocity.
    /// </summary>
    void CheckPaddles()
    {
        float redInput;
        float blueInput;
        if (playersSwapped)
        {
            redInput = Input.GetAxis("P2Paddle") * paddleSpeed;
            blueInput = Input.GetAxis("P1Paddle") * paddleSpeed;
        }
        else
        {
            redInput = Input.GetAxis("P1Paddle") * paddleSpeed;
            blueInput = Input.GetAxis("P2Paddle") * paddleSpeed;
        }

        //check for empty input, and if so, change to kinematic and back to non-kinematic
        if (redInput == 0)
        {
            // With no input the paddle becomes kinematic, so the ball's collisions cannot push it;
            // with input it goes back under physics and moves by the velocity set below.
            red_rb.isKinematic = true;
        }
        else
        {
            red_rb.isKinematic = false;
        }
        if (blueInput == 0)
        {
            blue_rb.isKinematic = true;
        }
        else
        {
            blue_rb.isKinematic = false;
        }

        red_rb.velocity = new Vector3(0, redInput, 0);
        blue_rb.velocity = new Vector3(0, blueInput, 0);
    }

    //move collision layers for paddles -- after they hit the ball, half cannot hit it again.
    //only half of most recently hit paddle's length (out of two paddles) can hit the ball.
    public void SetPaddleLayers(Transform paddle, Transform ball)
    {
        // Called by BallScript after a paddle bounce: the paddle just hit leaves ball collisions,
        // and the other paddle becomes hittable again.
        if (paddle == redPaddle.transform)
        {
            bluePaddle.layer = LayerMask.NameToLayer("Default");
            redPaddle.layer = LayerMask.NameToLayer("NoBallCollision");
        }
        else if (paddle == bluePaddle.transform)
        {
            redPaddle.layer = LayerMask.NameToLayer("Default");
            bluePaddle.layer = LayerMask.NameToLayer("NoBallCollision");
        }
        FirePaddleSparks(paddle, ball);
    }

    void FirePaddleSparks(Transform paddle, Transform ball)
    {
        if (paddle == bluePaddle.transform)
        {
            blueSparks.transform.position = ball.position;
            blueSparks.Play();
        }
        else if (paddle == redPaddle.transform)
        {
            redSparks.transform.position = ball.position;
            redSparks.Play();
        }
    }

    void CheckBall()
    {
        //check ball positions... if ball is past the paddle, change layer of paddle to not collide with it (so it doesn't bounce
        //off the other paddle).. this is important for whenever both players want to cover the same half.
        if (ball.transform.position.x > bluePaddle.transform.position.x)
        {
            // Once the ball is past a paddle, that paddle stays out of ball collisions until
            // SetPaddleLayers, Score or StartGame restores it to Default.
            bluePaddle.layer = LayerMask.NameToLayer("NoBallCollision");
        }
        if (ball.transform.position.x < redPaddle.transform.position.x)
        {
            redPaddle.layer = LayerMask.NameToLayer("NoBallCollision");
        }

        // Crossing the right score line gives red the point and crossing the left gives blue.
        // Score then either resets the ball to the origin or ends the game with gameOn false, so
        // one crossing scores only once.
        if (ball.transform.position.x > scoreZoneRange)
        {
            Score(RED);
		} 
		else if (ball.transform.position.x < -scoreZoneRange)
		{
			Score(BLUE);
        }
    }
        
    #endregion

    /// <summary>
    /// winner is compared with RED, so any true value counts as a blue point.
    /// </summary>
    void Score(bool winner)
    {
        sound.PlayClip("boom");
        if (winner == RED)
        {
            redScore++;
            redScoreText.text = redScore.ToString();
            redExplosion.transform.position = ball.transform.position;
            redExplosion.Play();
        }
        else
        {
            blueScore++;
            blueScoreText.text = blueScore.ToString();
            blueExplosion.transform.position = ball.transform.position;
            blueExplosion.Play();
        }

        // The unlock check runs before the win check, so the unlock message can also appear on the
        // winning point.
        if((redScore + blueScore) >= unlockSwapScore)
        {
            if(swapLocked)
                UnlockSwap();
        }

        if(redScore >= winningScore)
        {
            Win("RED");
        }
        else if (blueScore >= winningScore)
        {
            Win("BLUE");
        }
        else
        {
            // Between rounds the ball returns to the origin with its coroutines stopped, both
            // paddles become hittable again, and the next serve waits roundStartWaitTime.
            ballScript.Reset();
            bluePaddle.layer = LayerMask.NameToLayer("Default");
            redPaddle.layer = LayerMask.NameToLayer("Default");
            StartCoroutine(WaitToStartRound());
        }

    }

    #region GAME END

    /// <summary>
    /// Clears gameOn, stops stereo panning, hides the ball and explodes the losing paddle. It then
    /// starts a chain of three coroutines that names the winner, asks the question and reopens the
    /// menu.
    /// </summary>
    void Win(string winnerName)
    {
        gameOn = false;
        winner = winnerName;
        sound.EndGamePan();

        ballScript.End();

        if (winner == "RED")
        {
            bluePaddle.GetComponent<Renderer>().enabled = false;
            blueExplosion.transform.position = bluePaddle.transform.position;
            blueExplosion.Play();
            winnerText.color = Color.red;
            questionText.color = Color.red;
        }
        else if (winner == "BLUE")
        {
            redPaddle.GetComponent<Renderer>().enabled = false;
            redExplosion.transform.position = redPaddle.transform.position;
            redExplosion.Play();
            winnerText.color = Color.blue;
            questionText.color = Color.blue;
        }

        StartCoroutine(WaitToNameWinner());
    }

    IEnumerator WaitToNameWinner()
    {
        yield return new WaitForSeconds(endWaitTime[0]);
        winnerText.text = winner + " wins!";
        winnerText.GetComponent<Renderer>().enabled = true;
        StartCoroutine(WaitToQuestionWinner());
    }

    IEnumerator WaitToQuestionWinner()
    {
        yield return new WaitForSeconds(endWaitTime[1]);
        // Random.Range with int arguments excludes the upper bound, so tenseChange is 0 or 1 with
        // equal odds.
        int tenseChange = Random.Range(0, 2);
        string tense;
        if (tenseChange == 0)
        {
            tense = "was";
        }
        else
        {
            tense = "is";
        }
        questionText.text = "...but who " + tense + " " + winner + "?";
        questionText.GetComponent<Renderer>().enabled = true;
        StartCoroutine(WaitToEnd());
    }

    IEnumerator WaitToEnd()
    {
        yield return new WaitForSeconds(endWaitTime[2]);
        OpenMenu();
    }

    #endregion

    /// <summary>
    /// Shows the unlock message, which WaitToDisable deactivates after unlockSwapTextTime seconds.
    /// </summary>
    void UnlockSwap()
    {
        swapLocked = false;
        unlockSwapText.active = true;
        StartCoroutine(WaitToDisable(unlockSwapText));
    }

    IEnumerator WaitToMakeInvisible(GameObject target)
    {
        yield return new WaitForSeconds(unlockSwapTextTime);
        target.GetComponent<Renderer>().enabled = false;
    }
    IEnumerator WaitToDisable(GameObject target)
    {
        yield return new WaitForSeconds(unlockSwapTextTime);
        target.active = false;
    }

}
