// The scene the engine would load, made in code: each part of the game adds its objects, the buttons
// a player can click, the host events the code waits for and the lines `look` prints.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static partial class Scene
{
	public static Dictionary<string, Action> Buttons = new Dictionary<string, Action> ();
	public static Dictionary<string, Action<string>> HostEvents = new Dictionary<string, Action<string>> ();
	static List<Action<TextWriter>> looks = new List<Action<TextWriter>> ();
	/// <summary>Holds the prefabs: inactive, so they never run, while their copies do.</summary>
	public static Transform Prefabs;

	public static void Build (int seed)
	{
		Engine.Reset ();
		UnityEngine.Random.InitState (seed);
		Buttons.Clear ();
		HostEvents.Clear ();
		looks.Clear ();
		Prefabs = Make ("Prefabs").transform;
		Prefabs.gameObject.SetActive (false);
		BuildRun ();
		BuildMarket ();
		BuildFinish ();
		BuildPowers ();
		BuildScreens ();
		BuildOnline ();
	}

	public static void AddLook (Action<TextWriter> look)
	{
		looks.Add (look);
	}

	public static void Look (TextWriter o)
	{
		foreach (Action<TextWriter> l in looks)
			l (o);
	}

	/// <summary>True when the button is pressed: false when there is none or its press helper finds it not shown.</summary>
	public static bool Click (string name)
	{
		Action a;
		if (!Buttons.TryGetValue (name, out a))
			return false;
		pressed = true;
		a ();
		return pressed;
	}

	static bool pressed;

	/// <summary>A press helper's check of its button: a button not shown is not pressed, and Click says so.</summary>
	static bool Shown (bool shown)
	{
		return pressed = shown;
	}

	public static bool HostEvent (string text)
	{
		string[] words = text.Split (' ', 2);
		Action<string> a;
		if (!HostEvents.TryGetValue (words [0], out a))
			return false;
		a (words.Length > 1 ? words [1] : "");
		return true;
	}

	/// <summary>
	/// What the player's finger does, then the hop's time: a short press hops up; a drag goes along
	/// its longer axis (CrossyDirectionController reads both).
	/// </summary>
	public static void Hop (string direction)
	{
		Vector3 start = new Vector3 (Screen.width / 2, Screen.height / 2, 0);
		Vector3 delta = direction == "down" ? Vector3.down : direction == "left" ? Vector3.left : direction == "right" ? Vector3.right : Vector3.zero;
		Input.SetMousePosition (start);
		Input.SetMouseButton (0, true);
		Engine.Frame ();
		Input.SetMousePosition (start + delta * 200f);
		Engine.Frame ();
		Input.SetMouseButton (0, false);
		Engine.Frame ();
		Engine.Run (0.4f);
	}

	/// <summary>A prefab under the inactive holder.</summary>
	public static GameObject Prefab (string name)
	{
		return Make (name, Prefabs);
	}

	/// <summary>An object with a name, a parent and components, as the scene holds it.</summary>
	public static GameObject Make (string name, Transform parent = null)
	{
		GameObject go = new GameObject (name);
		if (parent != null)
			go.transform.SetParent (parent, false);
		return go;
	}
}
