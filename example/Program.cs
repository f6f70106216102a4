/*
 * Drives the level from the command line: each argument names keys to hold and for how long, and
 * the steps play in order at a fixed 0.02 s frame. Every argument is checked before the level is
 * built, and one bad step prints the usage and exits with 2. During play, a status line prints
 * each time another whole second of level time passes. The run stops with a win or loss message as
 * soon as either text shows, or silently after the last step.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>The start: builds the level and plays the command line's steps.</summary>
public static class Program
{
    /// <summary>
    /// Fixed seconds per simulated frame, so 1.5 s plays as 75 frames.
    /// </summary>
    private const float Frame = 0.02f;
    private const string Usage = "usage: KEYS:SECONDS ..., keys by KeyCode name joined by +, e.g. W:3 W+D:1.5 Space:2 :20";

    public static int Main(string[] args)
    {
        List<(KeyCode[] keys, float seconds)> steps = new List<(KeyCode[], float)>();
        foreach (string arg in args)
        {
            string[] parts = arg.Split(':');
            // Empty names are dropped, so ":20" holds no keys for 20 seconds.
            string[] names = parts[0].Split('+', StringSplitOptions.RemoveEmptyEntries);
            // Key names must match KeyCode names exactly, case included, and the time must be a
            // non-negative invariant-culture number.
            if (parts.Length != 2 || names.Except(Enum.GetNames<KeyCode>()).Any()
                || !float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds) || seconds < 0)
            {
                Console.Error.WriteLine($"can't read the step '{arg}'\n{Usage}");
                return 2;
            }
            steps.Add((names.Select(Enum.Parse<KeyCode>).ToArray(), seconds));
        }

        Level level = new Level();
        int shown = 0;
        foreach ((KeyCode[] keys, float seconds) in steps)
        {
            // Each step replaces the held set, which releases the previous step's keys.
            Input.held = new HashSet<KeyCode>(keys);
            // Rounding turns the float ratio into a whole frame count even when the division is
            // slightly inexact.
            for (int frame = 0; frame < Math.Round(seconds / Frame); frame++)
            {
                Scene.Step(Frame);
                // shown counts the status lines printed so far; level time rises 0.02 per frame,
                // so at most one line prints per frame, and the line for second 1 prints on the
                // frame where time first reaches 1.
                if (level.logic.time >= shown + 1)
                {
                    shown++;
                    Console.WriteLine(Status(level));
                }
                // This check runs after the status check, so a status line can print in the same
                // frame as the result.
                if (level.logic.wonText.activeSelf || level.logic.lostText.activeSelf)
                {
                    Console.WriteLine(level.logic.wonText.activeSelf ? "The level is won." : "The level is lost.");
                    return 0;
                }
            }
        }
        // Running out of steps without an ending still counts as success.
        return 0;
    }

    /// <summary>
    /// Only scene objects are counted, so the enemy template, which is kept out of the scene, never
    /// appears in the count.
    /// </summary>
    private static string Status(Level level) =>
        $"time {level.logic.time,5:F1}  health {level.logic.health,3}  car {level.car.transform.position} speed {level.car.rigidBody.velocity.magnitude,4:F1}" +
        $"  flame {(level.car.flamethrower.activeSelf ? "on" : "off")}  enemies {Scene.objects.Count(o => o.GetComponent<Enemy>() != null)}" +
        $"  tower {level.tower.transform.localScale.x:F1}  pickup {(level.goal.visual.activeSelf ? "shown" : "hidden")}" +
        (level.logic.towerUpgradedText.activeSelf ? "  TOWER UPGRADED" : "");
}
