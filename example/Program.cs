// The start: does the engine's part. Builds the scene in code, runs frames and reads typed commands.
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
	public static void Main (string[] args)
	{
		PlayerPrefs.FilePath = Environment.GetEnvironmentVariable ("GAME_PREFS");
		// A number in the first argument seeds the random generator, so the same seed builds and
		// plays the same scene again; without it the tick count gives a different run each time,
		// and a non-number makes int.Parse throw.
		Scene.Build (args.Length > 0 ? int.Parse (args [0]) : Environment.TickCount);
		// One second of frames runs before the first look, so the scene's start-up code has run
		// before anything is printed.
		Engine.Run (1f);
		Console.WriteLine ("Commands: up, down, left, right, wait SECONDS, click NAME, host EVENT, look, buttons, quit");
		Scene.Look (Console.Out);
		string line;
		while ((line = Console.ReadLine ()) != null && line.Trim () != "quit") {
			// Splits into at most two parts, the command and the rest: "click equip-hat" gives
			// "click" and "equip-hat", and "wait 2.5" gives "wait" and "2.5".
			string[] words = line.Trim ().Split (' ', 2, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				continue;
			string rest = words.Length > 1 ? words [1] : "";
			switch (words [0]) {
			case "up": case "down": case "left": case "right":
				Scene.Hop (words [0]);
				break;
			case "wait":
				Engine.Run (float.Parse (rest, CultureInfo.InvariantCulture));
				break;
			case "click":
				// Gives three outcomes: no such key, pressed, or the key exists but its Shown
				// check found the button not shown, so Click returned false.
				Console.WriteLine (!Scene.Buttons.ContainsKey (rest) ? "no button " + rest : Scene.Click (rest) ? "clicked " + rest : rest + " is not shown");
				Engine.Run (0.5f);
				break;
			case "host":
				Console.WriteLine (Scene.HostEvent (rest) ? "host: " + rest : "no host event " + rest);
				Engine.Run (0.5f);
				break;
			case "buttons":
				Console.WriteLine (string.Join (", ", Scene.Buttons.Keys));
				// Continue skips the look below, so this command prints only the key list.
				continue;
			case "look":
				break;
			default:
				Console.WriteLine ("unknown command " + words [0]);
				continue;
			}
			Scene.Look (Console.Out);
		}
		// Reached on "quit" or at the end of input.
		PlayerPrefs.Save ();
	}
}
