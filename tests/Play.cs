using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The engine's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test loads the example's scene and plays it through the stand-in's frames and input.</summary>
public abstract class Play
{
    protected const float Frame = Scene.Frame;
    protected StringWriter output;
    protected GameController game;
    protected BallScript ballScript;

    protected void Load()
    {
        Console.SetOut(output = new StringWriter());
        game = Scene.Load();
        ballScript = game.ball.GetComponent<BallScript>();
        Engine.Step(Frame);
    }

    /// <summary>Loads, presses Submit at PLAY and runs until the serve.</summary>
    protected void StartMatch()
    {
        Load();
        Press("Submit");
        Run(4.5f);
    }

    protected static void Run(float seconds)
    {
        for (int i = 0; i < Math.Round(seconds / Frame); i++)
            Engine.Step(Frame);
    }

    protected static void Press(string button)
    {
        Input.Press(button);
        Engine.Step(Frame);
    }

    protected static GameObject Find(string name) => Engine.objects.First(o => o.name == name);

    /// <summary>Puts the ball at (x, y) travelling at (vx, vy), as SetBallSpeed would.</summary>
    protected void Throw(float x, float y, float vx, float vy)
    {
        game.ball.transform.position = new Vector3(x, y, 0);
        ballScript.ballSpeed_X = vx;
        ballScript.ballSpeed_Y = vy;
        game.ball.GetComponent<Rigidbody>().velocity = new Vector3(vx, vy, 0);
    }

    protected Vector3 BallVelocity => game.ball.GetComponent<Rigidbody>().velocity;

    protected int Count(string line) => Regex.Matches(output.ToString(), Regex.Escape(line)).Count;

    protected static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True((expected - actual).magnitude < 1e-4f, $"expected {expected}, got {actual}");
    }
}
