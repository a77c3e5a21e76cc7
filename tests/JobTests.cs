/*
 * Drives the game through the engine one behaviour at a time and checks what it leaves on objects
 * and in the printed lines. Each test loads the scene through the base class, presses buttons or
 * sets axes, runs game time, and asserts positions, texts, renderer switches and counts of sound
 * and particle lines. Several tests run to one frame short of a moment and then take a single
 * Engine.Step, which pins the exact frame on which a change happens. The last test feeds typed
 * lines to Program.Main instead.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>One test a job of the game, from the menu to Quit.</summary>
public class JobTests : Play
{
    [Fact]
    public void MainMenuOpensAtPlayAndSlidesBetweenItems()
    {
        Load();
        // Paddle builds the paddles at x ±4, y 0, yet after loading they are expected on the upper
        // markers at (-1.5, 0.5) and (1.5, 0.5).
        Near(game.R1.position, game.redPaddle.transform.position);
        Near(game.B1.position, game.bluePaddle.transform.position);
        Assert.False(game.gameField.activeInHierarchy);

        Press("MenuDown");
        Run(0.5f);
        // Half a second into the slide, red is expected at y 0, midway between the markers' 0.5
        // and -0.5.
        Near(new Vector3(-1.5f, 0, 0), game.redPaddle.transform.position);
        Press("MenuUp");
        Run(0.25f);
        // This reverses mid-slide: 0.25 s later blue is expected at y 0.125, and after a further
        // 0.75 s both paddles are back on the upper markers.
        Near(new Vector3(1.5f, 0.125f, 0), game.bluePaddle.transform.position);
        Run(0.75f);
        Near(game.R1.position, game.redPaddle.transform.position);
        Assert.Equal(GameController.MenuState.AtPlay, game.menuState);
        // Each menu press prints one menuScroll line, so two presses give two.
        Assert.Equal(2, Count("sound menuScroll"));
    }

    [Fact]
    public void InfoScreenOpensAndReturnsToMenu()
    {
        Load();
        Press("MenuDown");
        Run(1);
        Press("Submit");
        Assert.False(game.mainMenu.active);
        Assert.True(game.infoMenu.active);

        Press("Submit");
        Assert.True(game.mainMenu.active);
        Assert.False(game.infoMenu.active);
        Near(game.R1.position, game.redPaddle.transform.position);
        Near(game.B1.position, game.bluePaddle.transform.position);
        // Entering the info screen and leaving it each print one menuSelect line.
        Assert.Equal(2, Count("sound menuSelect"));
    }

    [Fact]
    public void MatchStartCountsDownAndServesAfterFourAndAHalfSeconds()
    {
        Load();
        Press("Submit");
        Assert.False(game.mainMenu.active);
        Assert.True(game.gameField.active);
        Assert.Equal("0", game.redScoreText.text);
        Assert.Equal("0", game.blueScoreText.text);
        Assert.Equal("3", game.countdownText.text);
        Assert.True(game.countdownText.GetComponent<Renderer>().enabled);
        Run(1);
        Assert.Equal("2", game.countdownText.text);
        Run(1);
        Assert.False(game.countdownText.GetComponent<Renderer>().enabled);
        Assert.True(game.ONE.active);

        // The countdown shows "3" on the Submit frame and "2" a second later, and is hidden after
        // two seconds while ONE shows. The serve then lands at 1 + 1 + 1.5 + (1 - Frame) + Frame =
        // 4.5 s: kinematic one frame before, moving on that frame.
        Run(1.5f);
        Near(game.ONE.transform.position, Find("OneStem").transform.position);
        Near(game.ONE.transform.position, Find("OneFoot").transform.position);
        Assert.False(game.ONE.active);
        Run(1 - Frame);
        Assert.True(game.ball.GetComponent<Rigidbody>().isKinematic);
        Engine.Step(Frame);
        Assert.False(game.ball.GetComponent<Rigidbody>().isKinematic);
        Assert.NotEqual(0, BallVelocity.x);
    }

    [Fact]
    public void AxesDriveThePaddlesAndSwapExchangesThem()
    {
        Load();
        // This is set before Submit, so swap is expected to be unlocked well before the Swap press
        // below.
        game.unlockSwapTime = 1;
        Press("Submit");
        Run(1);
        Input.SetAxis("P1Paddle", 1);
        Input.SetAxis("P2Paddle", -1);
        Run(0.5f);
        float red = game.redPaddle.transform.position.y, blue = game.bluePaddle.transform.position.y;
        Engine.Step(Frame);
        // One frame at a full axis moves a paddle by paddleSpeed × Frame, compared to four
        // decimals. The -1 on P2Paddle moves blue down by the same amount.
        Assert.Equal(game.paddleSpeed * Frame, game.redPaddle.transform.position.y - red, 4);
        Assert.Equal(-game.paddleSpeed * Frame, game.bluePaddle.transform.position.y - blue, 4);

        Input.SetAxis("P1Paddle", 0);
        Input.SetAxis("P2Paddle", 0);
        Engine.Step(Frame);
        red = game.redPaddle.transform.position.y;
        Run(0.5f);
        Assert.Equal(red, game.redPaddle.transform.position.y);

        // After Swap, P1Paddle is expected to move the blue paddle while red stays where it was.
        Press("Swap");
        Input.SetAxis("P1Paddle", 1);
        blue = game.bluePaddle.transform.position.y;
        Run(0.5f);
        Assert.Equal(red, game.redPaddle.transform.position.y);
        Assert.True(game.bluePaddle.transform.position.y > blue);
    }

    [Fact]
    public void BallServesSpeedsUpBouncesAndFacesItsTravel()
    {
        // A fixed seed makes the serve's random part repeat from run to run.
        UnityEngine.Random.InitState(7);
        StartMatch();
        // The serve starts at an x speed of 1. After speedIncreaseWaitTime (1 s) it gains
        // speedIncreaseIncrement (0.5), giving 1.5.
        Assert.Equal(1, Math.Abs(BallVelocity.x));
        Assert.True(Math.Abs(BallVelocity.y) <= ballScript.maxBallSpeed_Y);
        Near(new Vector3(0.3f, 0.2f, 1.5f), game.ball.transform.localScale);
        Run(1);
        Assert.Equal(1.5f, Math.Abs(BallVelocity.x));
        Engine.Step(Frame);
        Near(BallVelocity.normalized, game.ball.transform.forward);

        // Starting at y -2.74 and moving down at 1, one frame of 1/64 takes the ball to about
        // -2.756. That is within 0.25 (half of 0.3 plus half of 0.2) of the wall at -3, so the
        // engine's box test fires on this step.
        Throw(0, -2.74f, 1, -1);
        Engine.Step(Frame);
        Assert.Equal(1, BallVelocity.y);
        Assert.Equal(1, Count("sound bottomWall"));
        Run(0.1f);
        Assert.True(game.ball.transform.localScale.y > 0.4f);

        // Starting at x -3.74 and moving left at 2, one frame takes the ball to about -3.77. That
        // is within 0.25 (half of 0.3 plus half of 0.2) of the red paddle at -4, so the hit lands
        // on this step.
        Throw(-3.74f, 0.15f, -2, 0);
        Engine.Step(Frame);
        Assert.Equal(new Vector3(2, 0.8f, 0).ToString(), BallVelocity.ToString());
        Assert.Equal("Red", game.ball.GetComponent<Renderer>().material.name);
        Near(game.ball.transform.position, game.redSparks.transform.position);
        Assert.Equal(1, Count("particles RedSparks"));
        Assert.Equal(1, Count("sound paddle"));
    }

    [Fact]
    public void WallRibbonBendsAtTheHitAndStraightensAgain()
    {
        StartMatch();
        var ribbon = Find("TopWallRibbon").GetComponent<LineRenderer>();
        Throw(1, 2.74f, 1, 1);
        Engine.Step(Frame);
        float hit = game.ball.transform.position.x;
        // A quarter of the 0.5 s bounceTime in, the ribbon has five points. The peak is 0.3
        // (bounceDistance) at the hit, with points half of bounceWidth (1) to either side. After
        // 0.5 s it is straight again.
        Run(0.25f);
        Assert.Equal(5, ribbon.positions.Length);
        Near(new Vector3(hit, 0.3f, 0), ribbon.positions[2]);
        Near(new Vector3(hit - 0.5f, 0, 0), ribbon.positions[1]);
        Near(new Vector3(hit + 0.5f, 0, 0), ribbon.positions[3]);
        Run(0.25f);
        Assert.Equal(new[] { new Vector3(-8.3f, 0, 0), new Vector3(8.3f, 0, 0) }, ribbon.positions);
    }

    [Fact]
    public void GoalScoresResetsTheBallAndServesAgain()
    {
        StartMatch();
        // Thrown at 5.1 past the blue paddle at x 4, the ball gives red the point. One frame at
        // speed 1 takes it to about 5.116, which prints as 5.12 where the explosion goes off.
        Throw(5.1f, 0, 1, 0);
        Engine.Step(Frame);
        Assert.Equal(1, game.redScore);
        Assert.Equal("1", game.redScoreText.text);
        Assert.Equal(0, game.blueScore);
        Assert.Contains("particles RedExplosion at (5.12, 0.00, 0.00)", output.ToString());
        Assert.Equal(1, Count("sound boom"));
        Near(Vector3.zero, game.ball.transform.position);
        Assert.Equal(0, game.redPaddle.layer);
        Assert.Equal(0, game.bluePaddle.layer);

        // The next serve is expected exactly 3 s after the goal.
        Run(3 - Frame);
        Assert.True(game.ball.GetComponent<Rigidbody>().isKinematic);
        Engine.Step(Frame);
        Assert.False(game.ball.GetComponent<Rigidbody>().isKinematic);
    }

    [Fact]
    public void SwapUnlocksByTimeAndTheNoticeSwitchesOff()
    {
        Load();
        game.unlockSwapTime = 3;
        Press("Submit");
        // The notice appears on the frame that reaches unlockSwapTime, and is off again after
        // unlockSwapTextTime (2 s).
        Run(3 - Frame);
        Assert.False(game.unlockSwapText.active);
        Engine.Step(Frame);
        Assert.True(game.unlockSwapText.active);
        Press("Swap");
        Assert.True(game.playersSwapped);
        Run(2);
        Assert.False(game.unlockSwapText.active);
    }

    [Fact]
    public void WinNamesTheWinnerReturnsToMenuAndTheNextMatchStartsClean()
    {
        Load();
        // One goal wins. The 4.5 s run waits for the serve, as the countdown test shows.
        game.winningScore = 1;
        Press("Submit");
        Run(4.5f);
        Throw(5.1f, 0, 1, 0);
        Engine.Step(Frame);
        Assert.False(game.ball.GetComponent<Renderer>().enabled);
        Assert.False(game.bluePaddle.GetComponent<Renderer>().enabled);
        Assert.Contains("particles BlueExplosion at (4.00, 0.00, 0.00)", output.ToString());
        Assert.Equal(Color.red, game.winnerText.color);
        Assert.Equal(Color.red, game.questionText.color);

        Run(1);
        Assert.Equal("RED wins!", game.winnerText.text);
        Assert.True(game.winnerText.GetComponent<Renderer>().enabled);
        Run(2);
        // The pattern accepts either tense.
        Assert.Matches(@"^\.\.\.but who (was|is) RED\?$", game.questionText.text);
        Assert.True(game.questionText.GetComponent<Renderer>().enabled);
        Run(2);
        Assert.True(game.mainMenu.active);
        Assert.False(game.gameField.active);

        Press("Submit");
        // Menu sounds pan at 0 both before and after a match.
        Assert.Equal(2, Count("sound menuSelect pan 0.00"));
        Assert.Equal("0", game.redScoreText.text);
        Assert.Equal(0, game.redScore);
        Assert.False(game.winnerText.GetComponent<Renderer>().enabled);
        Assert.False(game.questionText.GetComponent<Renderer>().enabled);
        Assert.Equal(0, game.redPaddle.layer);
        Assert.Equal(0, game.bluePaddle.layer);
    }

    [Fact]
    public void MenuEffectsPulseBounceAndHideTexts()
    {
        Load();
        Assert.False(game.countdownText.GetComponent<Renderer>().enabled);
        Assert.False(game.winnerText.GetComponent<Renderer>().enabled);
        var glow = Find("Glow");
        Run(0.5f);
        Assert.True(glow.transform.localScale.x > 1.4f);
        Assert.Equal(glow.GetComponent<GlowGrow>().endColor, glow.GetComponent<TextMesh>().color);

        Press("MenuDown");
        Run(1);
        Press("Submit");
        Run(2);
        GameObject demo = Find("DemoBall");
        Assert.True(demo.GetComponent<Rigidbody>().velocity.x < 0);
        Assert.True(demo.GetComponent<Rigidbody>().velocity.y < 0);
        Assert.True(Math.Abs(demo.transform.localPosition.x) <= 1.6f && Math.Abs(demo.transform.localPosition.y) <= 1.1f);
        Assert.Equal(demo.transform.position.y, Find("DemoRed").transform.position.y);
        Assert.Equal(demo.transform.position.y, Find("DemoBlue").transform.position.y);
    }

    [Fact]
    public void SoundsPanWithTheBallOnlyDuringAMatch()
    {
        Load();
        Press("MenuDown");
        Assert.Equal(1, Count("sound menuScroll pan 0.00"));

        StartMatch();
        Throw(2.5f, 0, 0, 0);
        Engine.Step(Frame);
        var sound = game.GetComponent<SoundScript>();
        foreach (string clip in new[] { "topWall", "bottomWall", "paddle", "boom", "menuScroll", "menuSelect" })
        {
            sound.PlayClip(clip);
            // The ball stays at x 2.5 because its velocity is zero, and 2.5 against gameWidth 10
            // gives a pan of 0.25 for every clip.
            Assert.Equal(1, Count($"sound {clip} pan 0.25"));
        }
    }

    [Fact]
    public void QuitEndsTheGame()
    {
        var typed = new StringWriter();
        Console.SetOut(typed);
        // Typing Quit sets quitRequested during that step, so the loop ends before "wait 5" and no
        // "time 5" line is printed.
        Console.SetIn(new StringReader("Quit\nwait 5\n"));
        Program.Main();
        Assert.True(Application.quitRequested);
        Assert.DoesNotContain("time 5", typed.ToString());
    }
}
