/*
 * Builds a fresh scene for one run of the game and returns its controller. Load empties the engine
 * and registers the extra layer. It then creates every object through the Make, Box, Text, Paddle
 * and Wall helpers and hands the controller each reference it reads. Every script is registered
 * with the engine as it is added, so Start and Update reach scripts in the order they were made
 * here. The GameController component is added last, after the sound script and every object it
 * points to. Positions are local to the parent passed in, and a parent only moves its children, so
 * each menu's items sit around that menu's origin.
 */
using UnityEngine;

/// <summary>
/// Builds the game's scene in code, as the scene file would have it, with the project's layers.
/// Objects are made so that every script's Start runs on the first frame, before the controller's
/// hides the field and the info menu. Art is blank: plain names, boxes and texts.
/// </summary>
public static class Scene
{
    /// <summary>The length of one frame, in seconds.</summary>
    public const float Frame = 1f / 64;

    public static GameController Load()
    {
        // Clear has to come first. It empties objects, input, ignore pairs and the layer list back
        // to Default alone, so the layer added next gets number 1 and a second Load does not keep
        // the previous scene.
        Engine.Clear();
        LayerMask.names.Add("NoBallCollision");
        // NoBallCollision is layer 1, and both (0, 1) and (1, 0) go into the ignore set. An object
        // moved onto it stops colliding with anything left on Default, where every object here
        // starts.
        Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Default"), LayerMask.NameToLayer("NoBallCollision"));

        // These are empty markers with no renderer, so Show never lists them. The red pair sits at
        // x -1.5 and the blue pair at 1.5, each at y 0.5 and -0.5.
        Transform r1 = Make("R1", null, -1.5f, 0.5f).transform, r2 = Make("R2", null, -1.5f, -0.5f).transform;
        Transform b1 = Make("B1", null, 1.5f, 0.5f).transform, b2 = Make("B2", null, 1.5f, -0.5f).transform;
        // The paddles are top-level at x -4 and 4. Each is 0.2 wide and 1.5 tall, and that scale
        // is also its collision box, because the collider's size stays zero.
        GameObject redPaddle = Paddle("RedPaddle", -4, "Red"), bluePaddle = Paddle("BluePaddle", 4, "Blue");

        GameObject mainMenu = Make("MainMenu", null, 0, 0);
        Text("PLAY", mainMenu, 0, 0.5f, "PLAY");
        Text("INFO", mainMenu, 0, -0.5f, "INFO");
        var glow = Text("Glow", mainMenu, 0, 2, "SUBMIT").gameObject.AddComponent<GlowGrow>();
        glow.time = 1;
        glow.bigSize = new Vector3(1.5f, 1.5f, 1);
        glow.endColor = new Color(1, 1, 0);

        GameObject infoMenu = Make("InfoMenu", null, 0, 0);
        Text("InfoText", infoMenu, 0, 2, "Hit the ball past the other paddle");
        // The demo ball gets a non-kinematic body, so the engine moves it by its velocity every
        // frame. Its demo paddles sit at x -2 and 2, outside the 1.5 by 1 bounds given to Bounce.
        GameObject demoBall = Box("DemoBall", infoMenu, 0, 0, 0.3f, 0.3f, "White");
        demoBall.AddComponent<Rigidbody>();
        var bounce = demoBall.AddComponent<Bounce>();
        bounce.leftPaddle = Box("DemoRed", infoMenu, -2, 0, 0.2f, 1, "Red").transform;
        bounce.rightPaddle = Box("DemoBlue", infoMenu, 2, 0, 0.2f, 1, "Blue").transform;
        bounce.startVel = new Vector3(1.5f, 1, 0);
        bounce.boundX = 1.5f;
        bounce.boundY = 1;

        GameObject field = Make("GameField", null, 0, 0);
        Wall("TopWall", field, 3);
        Wall("BottomWall", field, -3);
        TextMesh redScore = Text("RedScore", field, -2, 2.5f, "0"), blueScore = Text("BlueScore", field, 2, 2.5f, "0");
        redScore.color = Color.red;
        blueScore.color = Color.blue;
        // WinnerText and Countdown share the spot (0, 1). With QuestionText they start empty, and
        // the tests expect all three renderers off after loading.
        TextMesh winnerText = Text("WinnerText", field, 0, 1, ""), questionText = Text("QuestionText", field, 0, 0, "");
        TextMesh countdown = Text("Countdown", field, 0, 1, "");
        winnerText.gameObject.AddComponent<InvisibleOnLoad>();
        questionText.gameObject.AddComponent<InvisibleOnLoad>();
        countdown.gameObject.AddComponent<InvisibleOnLoad>();
        GameObject unlockSwapText = Text("UnlockSwapText", field, 0, -2, "SWAP UNLOCKED").gameObject;
        // The notice is a child of the field, so it shows only while both its own switch and the
        // field are on.
        unlockSwapText.active = false;
        GameObject one = Make("ONE", field, 0, 1);
        var converge = one.AddComponent<Converge>();
        converge.baby = new[] { Box("OneStem", one, 0, 3, 0.2f, 1, "White").transform, Box("OneFoot", one, 0, -3, 0.6f, 0.2f, "White").transform };
        // Both start points are left at the zero vector.
        converge.start = new Vector3[2];
        converge.moveTime = 1;
        one.active = false;

        GameObject ball = Box("Ball", field, 0, 0, 0.3f, 0.3f, "White");
        ball.tag = "Ball";
        // The body is kinematic, so the engine does not move the ball until something clears
        // isKinematic. The tests expect that to happen at the serve.
        ball.AddComponent<Rigidbody>().isKinematic = true;
        // The box keeps the ball's own size while it squashes and stretches.
        ball.AddComponent<BoxCollider>().size = ball.transform.localScale;
        var ballScript = ball.AddComponent<BallScript>();
        ballScript.speedIncreaseWaitTime = 1;
        ballScript.speedIncreaseIncrement = 0.5f;
        ballScript.squashStretch = 1.5f;
        ballScript.squashTime = 0.2f;
        // Materials carry only a name, which is what Show prints for a renderer.
        ballScript.redMat = new Material { name = "Red" };
        ballScript.blueMat = new Material { name = "Blue" };

        // Made with new GameObject directly, so it sits at the origin with no renderer and Show
        // never lists it.
        var controller = new GameObject("GameController");
        var sound = controller.AddComponent<SoundScript>();
        sound.gameWidth = 10;
        sound.ball = ball.transform;
        sound.topWallBounce = new AudioClip { name = "topWall" };
        sound.bottomWallBounce = new AudioClip { name = "bottomWall" };
        sound.paddleBounce = new AudioClip { name = "paddle" };
        sound.boom = new AudioClip { name = "boom" };
        sound.menuScroll = new AudioClip { name = "menuScroll" };
        sound.menuSelect = new AudioClip { name = "menuSelect" };
        ballScript.sound = sound;
        var game = controller.AddComponent<GameController>();
        ballScript.gameController = game;
        game.gameField = field;
        game.mainMenu = mainMenu;
        game.infoMenu = infoMenu;
        game.ball = ball;
        game.redPaddle = redPaddle;
        game.bluePaddle = bluePaddle;
        game.redScoreText = redScore;
        game.blueScoreText = blueScore;
        game.unlockSwapText = unlockSwapText;
        game.unlockSwapTextTime = 2;
        // The effect objects are top-level, so their local positions are world positions.
        game.redSparks = Make("RedSparks", null, 0, 0).AddComponent<ParticleSystem>();
        game.blueSparks = Make("BlueSparks", null, 0, 0).AddComponent<ParticleSystem>();
        game.redExplosion = Make("RedExplosion", null, 0, 0).AddComponent<ParticleSystem>();
        game.blueExplosion = Make("BlueExplosion", null, 0, 0).AddComponent<ParticleSystem>();
        game.R1 = r1;
        game.R2 = r2;
        game.B1 = b1;
        game.B2 = b2;
        game.winnerText = winnerText;
        game.questionText = questionText;
        game.countdownText = countdown;
        // The win test waits 1, then 2, then 2 seconds between the winner text, the question and
        // the return to the menu.
        game.endWaitTime = new float[] { 1, 2, 2 };
        game.ONE = one;
        return game;
    }

    /// <summary>
    /// A null parent leaves the object top-level. Otherwise x and y are offsets from the parent,
    /// and z is always 0.
    /// </summary>
    static GameObject Make(string name, GameObject parent, float x, float y)
    {
        var o = new GameObject(name);
        o.transform.parent = parent?.transform;
        o.transform.localPosition = new Vector3(x, y, 0);
        return o;
    }

    /// <summary>
    /// Width and height go into the scale, which the engine also uses as the collision box for a
    /// collider whose size is left at zero.
    /// </summary>
    static GameObject Box(string name, GameObject parent, float x, float y, float width, float height, string material)
    {
        GameObject o = Make(name, parent, x, y);
        o.transform.localScale = new Vector3(width, height, 1);
        o.AddComponent<Renderer>().material = new Material { name = material };
        return o;
    }

    static TextMesh Text(string name, GameObject parent, float x, float y, string text)
    {
        GameObject o = Make(name, parent, x, y);
        // The renderer makes Show list the text, and switching it off hides the text without
        // deactivating the object.
        o.AddComponent<Renderer>();
        TextMesh mesh = o.AddComponent<TextMesh>();
        mesh.text = text;
        return mesh;
    }

    static GameObject Paddle(string name, float x, string material)
    {
        GameObject paddle = Box(name, null, x, 0, 0.2f, 1.5f, material);
        paddle.tag = "Paddle";
        paddle.AddComponent<Rigidbody>().isKinematic = true;
        paddle.AddComponent<BoxCollider>();
        return paddle;
    }

    /// <summary>A wall as long as its ribbon, which runs from -8.3 to the 8.3 where FancyWall ends it.</summary>
    static void Wall(string name, GameObject field, float y)
    {
        // The wall's scale, 16.6 by 0.2, is its collision box, because the collider added below
        // keeps a zero size. The ribbon is a child at the wall's origin, so its two points at ±8.3
        // span the full width.
        GameObject wall = Make(name, field, 0, y);
        wall.tag = "Wall";
        wall.transform.localScale = new Vector3(16.6f, 0.2f, 1);
        wall.AddComponent<BoxCollider>();
        GameObject ribbon = Make(name + "Ribbon", wall, 0, 0);
        var line = ribbon.AddComponent<LineRenderer>();
        line.material = new Material { name = "Ribbon" };
        line.SetVertexCount(2);
        line.SetPosition(0, new Vector3(-8.3f, 0, 0));
        line.SetPosition(1, new Vector3(8.3f, 0, 0));
        var fancy = wall.AddComponent<FancyWall>();
        fancy.ribbon = line;
        fancy.bounceTime = 0.5f;
        fancy.bounceDistance = 0.3f;
        fancy.bounceWidth = 1;
    }
}
