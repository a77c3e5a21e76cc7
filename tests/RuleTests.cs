/*
 * Checks game rules by loading the scene and stepping it frame by frame with the helpers inherited
 * from Play. StartMatch reaches the serve, and Throw places the ball with a chosen velocity. Each
 * test then reads game fields, printed lines and ball velocity.
 */
using UnityEngine;
using Xunit;

/// <summary>The rules the jobs rest on, where a fault would hide.</summary>
public class RuleTests : Play
{
    [Fact]
    public void LeftGoalScoresForBlueAndTwoGoalsInAllUnlockSwap()
    {
        StartMatch();
        // At x -5.1 the ball is past the paddle position used below (-3.74), so one frame moving
        // left should score for Blue.
        Throw(-5.1f, 0, -1, 0);
        Engine.Step(Frame);
        Assert.Equal(1, game.blueScore);
        Assert.Equal("1", game.blueScoreText.text);
        Assert.Equal(0, game.redScore);
        Assert.Equal(1, Count("particles BlueExplosion"));
        Assert.False(game.unlockSwapText.active);

        // One goal per side makes two in all, which should show the unlock-swap text.
        Throw(5.1f, 0, 1, 0);
        Engine.Step(Frame);
        Assert.Equal(1, game.redScore);
        Assert.True(game.unlockSwapText.active);
    }

    [Fact]
    public void SubmitDoesNothingWhileThePaddlesSlide()
    {
        Load();
        Press("MenuDown");
        // Half a second into the slide toward the info menu, Submit must change nothing; a count
        // of one shows it played no second sound.
        Run(0.5f);
        Press("Submit");
        Assert.True(game.mainMenu.active);
        Assert.False(game.infoMenu.active);
        Assert.False(game.gameField.active);
        Assert.Equal(GameController.MenuState.TowardsInfo, game.menuState);
        Assert.Equal(1, Count("sound menuSelect"));
    }

    [Fact]
    public void SwapDoesNothingWhileLocked()
    {
        StartMatch();
        Press("Swap");
        Assert.False(game.playersSwapped);
        // While swapping is locked, P1 input still moves the red paddle and blue stays at 0.
        Input.SetAxis("P1Paddle", 1);
        Run(0.5f);
        Assert.True(game.redPaddle.transform.position.y > 0);
        Assert.Equal(0, game.bluePaddle.transform.position.y);
    }

    [Fact]
    public void ThePaddleThatHitCannotHitAgainUntilTheOtherHas()
    {
        StartMatch();
        Throw(-3.74f, 0, -2, 0);
        Engine.Step(Frame);
        // The hit keeps speed 2 but reverses it, and red moves to the NoBallCollision layer.
        Assert.Equal(2, BallVelocity.x);
        Assert.Equal(LayerMask.NameToLayer("NoBallCollision"), game.redPaddle.layer);

        Throw(-3.74f, 0, -2, 0);
        // The same throw now passes red, so the velocity stays -2.
        Run(0.1f);
        Assert.Equal(-2, BallVelocity.x);

        // Blue's hit restores red, so the next red throw bounces again.
        Throw(3.74f, 0, 2, 0);
        Engine.Step(Frame);
        Assert.Equal(-2, BallVelocity.x);
        Throw(-3.74f, 0, -2, 0);
        Engine.Step(Frame);
        Assert.Equal(2, BallVelocity.x);
    }

    [Fact]
    public void PaddleBounceNearTheEndIsClampedToMaxYSpeed()
    {
        StartMatch();
        // A hit 0.7 below centre asks for more y speed than allowed, so it is clamped to
        // -maxBallSpeed_Y.
        Throw(3.74f, -0.7f, 2, 0);
        Engine.Step(Frame);
        Assert.Equal(-2, BallVelocity.x);
        Assert.Equal(-ballScript.maxBallSpeed_Y, BallVelocity.y);
        Assert.Equal("Blue", game.ball.GetComponent<Renderer>().material.name);
    }

    [Fact]
    public void SpeedRampStopsAtTheCap()
    {
        Load();
        // These are set before Submit so the serve uses them: it starts at 0.5, and one increase
        // of 1 would pass 1.2, so the cap holds it.
        ballScript.defaultBallSpeed_X = 0.5f;
        ballScript.speedIncreaseIncrement = 1;
        ballScript.maxBallSpeed_X = 1.2f;
        Press("Submit");
        Run(4.5f);
        Assert.Equal(0.5f, System.Math.Abs(BallVelocity.x));
        Run(2);
        Assert.Equal(1.2f, System.Math.Abs(BallVelocity.x));
    }

    [Fact]
    public void WallBounceTurnsYSpeedZeroIntoOneFirst()
    {
        StartMatch();
        // A y speed of 0 at the top wall is first made 1, then flipped to -1.
        Throw(0, 2.76f, 1, 0);
        Engine.Step(Frame);
        Assert.Equal(-1, BallVelocity.y);
        Assert.Equal(1, Count("sound topWall"));
    }

    [Fact]
    public void ClipNameNotListedPlaysTheTopWallClip()
    {
        Load();
        // A name not in the list falls back to the topWall clip.
        game.GetComponent<SoundScript>().PlayClip("applause");
        Assert.Equal(1, Count("sound topWall"));
    }
}
