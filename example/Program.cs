using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Does the engine's part: loads the scene, reads typed lines and runs frames. A button's name
/// presses it for one frame; "P1Paddle 1" sets an axis; "wait 2.5" runs that much game time and
/// prints what the screen shows. Quit, or the end of the input, ends the program.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Scene.Load();
        Engine.Step(Scene.Frame);
        Show();
        string line;
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                continue;
            if (words[0] == "wait")
            {
                int frames = (int)Math.Round(float.Parse(words[1], CultureInfo.InvariantCulture) / Scene.Frame);
                for (int i = 0; i < frames; i++)
                    Engine.Step(Scene.Frame);
                Show();
            }
            else if (words.Length == 2)
            {
                Input.SetAxis(words[0], float.Parse(words[1], CultureInfo.InvariantCulture));
            }
            else
            {
                Input.Press(words[0]);
                Engine.Step(Scene.Frame);
            }
        }
    }

    /// <summary>The time, then each object that is on and whose renderer is on.</summary>
    static void Show()
    {
        Console.WriteLine(FormattableString.Invariant($"time {Time.time:F2}"));
        foreach (var o in Engine.objects)
        {
            var renderer = o.GetComponent<Renderer>();
            if (!o.activeInHierarchy || renderer == null || !renderer.enabled)
                continue;
            string shown = $"  {o.name} at {o.transform.position} scale {o.transform.localScale}";
            var text = o.GetComponent<TextMesh>();
            if (text != null)
                shown += $" text \"{text.text}\" colour {text.color}";
            if (renderer.material != null)
                shown += $" material {renderer.material.name}";
            if (renderer is LineRenderer ribbon)
                shown += " points " + string.Join(" ", ribbon.positions);
            Console.WriteLine(shown);
        }
    }
}
