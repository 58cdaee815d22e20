/*
 * Runs the game from standard input. It registers the four scene builders, queues scene 0 and runs
 * one frame so there is a screen to describe. It then reads lines, splits each on spaces and
 * passes the words to Run, which advances frames, feeds input, presses menu buttons or prints
 * state. Describe reads the UI through the static handles that Scenes fills while building, and
 * Show walks the room objects, player and pet. The loop ends at end of input or once
 * Application.quitting has set the flag.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: does the host's part and no more. It registers the scenes, loads scene 0 and runs
/// frames while reading one typed command a line from standard input.
/// </summary>
public static class Program
{
    public static void Main()
    {
        bool quit = false;
        // The flag is checked before each ReadLine, so a quit raised while a command runs stops
        // the loop before another line is read.
        Application.quitting += () => quit = true;
        Scenes.Register();
        // LoadScene only queues the load; the Step after it builds scene 0.
        SceneManager.LoadScene(0);
        Engine.Step();
        Console.WriteLine(Describe());
        string line;
        while (!quit && (line = Console.ReadLine()) != null)
        {
            // RemoveEmptyEntries drops doubled spaces, and a blank line gives no words and prints
            // nothing.
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length > 0)
            {
                Console.WriteLine(Run(words));
            }
        }
    }

    private static string Run(string[] words)
    {
        switch (words[0])
        {
            // Seconds become whole 0.02 s frames by rounding: wait 1 runs 50 frames, and wait
            // 0.005 runs none. InvariantCulture keeps the dot as the decimal point on any locale.
            case "wait" when words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds):
                Engine.Run(seconds);
                return Describe();
            case "press" when words.Length == 2:
                Input.PressButton(words[1]);
                return "pressed " + words[1];
            // Enum.TryParse here is case sensitive and also accepts a number.
            case "key" when words.Length == 2 && Enum.TryParse(words[1], out KeyCode key):
                Input.PressKey(key);
                return "pressed " + key;
            case "axis" when words.Length == 3 && float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float value):
                Input.SetAxis(words[1], value);
                return words[1] + " held at " + words[2];
            case "click" when words.Length == 2 && words[1] == "start":
                // FindObjectOfType skips inactive objects, so this finds MenuHandler only while
                // the menu canvas is active. A null result skips the call and gives the second
                // reply.
                var menu = UnityEngine.Object.FindObjectOfType<MenuHandler>();
                menu?.StartGame();
                return menu ? "clicked Start" : "no Start button is shown";
            case "click" when words.Length == 2 && words[1] == "quit":
                // Found whenever the menu scene's GameManager object is active, whichever canvas
                // is showing.
                var manager = UnityEngine.Object.FindObjectOfType<GameManager>();
                manager?.QuitGame();
                return manager ? "clicked Quit" : "no Quit button is shown";
            case "show":
                return Show();
            default:
                return "commands: wait SECONDS | press BUTTON | key KEYCODE | axis NAME VALUE | click start | click quit | show";
        }
    }

    /// <summary>
    /// What is on screen: the scene shown, the timer, the chaos bar, the end camera and animation,
    /// and the tally.
    /// </summary>
    private static string Describe()
    {
        var parts = new List<string> { $"t={Time.time:0.00}s" };
        // Each part is added only when its object exists and is active, so whatever the loaded
        // scenes lack just leaves no entry.
        if (UnityEngine.Object.FindObjectOfType<CutsceneTransition>())
        {
            parts.Add("intro playing");
        }
        if (Scenes.MenuCanvas && Scenes.MenuCanvas.activeInHierarchy)
        {
            parts.Add("menu");
        }
        if (Scenes.IngameCanvas && Scenes.IngameCanvas.activeInHierarchy)
        {
            parts.Add("timer " + Scenes.TimerText.text);
        }
        if (Scenes.ChaosBar && Scenes.ChaosBar.activeInHierarchy)
        {
            parts.Add($"chaos bar {Scenes.ChaosFill.fillAmount:0.00}");
        }
        if (Scenes.EndCamera && Scenes.EndCamera.activeInHierarchy)
        {
            parts.Add("end camera");
        }
        if (Scenes.EndAnimator && Scenes.EndAnimator.currentState != null)
        {
            parts.Add("animation " + Scenes.EndAnimator.currentState);
        }
        if (Scenes.Tally && Scenes.Tally.activeInHierarchy)
        {
            parts.Add("tally: " + Scenes.TallyText.text);
        }
        return string.Join(" | ", parts);
    }

    /// <summary>
    /// Each room object, the player and the pet: where they are, what is held, the chaos scores.
    /// </summary>
    private static string Show()
    {
        var lines = new List<string>();
        // Inactive objects are skipped, so the Poop, which is built inactive, is listed only once
        // it is activated.
        foreach (var roomObject in UnityEngine.Object.FindObjectsOfType<RoomObject>())
        {
            bool particles = roomObject.GetComponent<ParticleSystem>()?.isPlaying == true;
            lines.Add($"{roomObject.name} at {roomObject.transform.position}{(roomObject.IsHeld ? " held" : "")}{(particles ? " particles" : "")} chaos {roomObject.currentChaosScore}");
        }
        if (Scenes.Player)
        {
            var look = Scenes.Head.eulerAngles;
            lines.Add($"player at {Scenes.Player.transform.position} looking {look}");
        }
        if (Scenes.Pet)
        {
            // A pet body that still has a parent is reported as on the pet; Scenes builds it under
            // the pet's Home.
            var body = UnityEngine.Object.FindObjectOfType<PetGrabber>().transform;
            lines.Add($"pet at {Scenes.Pet.transform.position}, its body {(body.parent ? "on it" : "apart")}");
        }
        return lines.Count > 0 ? string.Join(Environment.NewLine, lines) : "no room is loaded";
    }
}
