// Stands in for the game's own server (users and names, online matches, reported interactions). No network: WWW
// requests to .../<api>/<request>/<ID>/<hash> are answered in process (WWW.Server, set when the stubs load), the
// client's match socket is plain calls (SendEmoji, SendProgress, Receive, Leave), and the host acts for the opponent
// (OpponentJoins, OpponentMoved, OpponentSentEmoji, OpponentLeft). Cleared by Engine.OnReset.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text.Json;
using UnityEngine;

public static class GameServer
{
	public class User
	{
		public int ID, mission;
		public string hash, name;
	}

	public static readonly List<User> Users = new List<User>();
	// Opponents waiting for a game; a request for a game is matched with the first of them.
	public static readonly List<User> WaitingOpponents = new List<User>();
	public static readonly List<(int ID, string game)> Interactions = new List<(int, string)>();
	// The match being played, and what the client sent over its socket.
	public static User Player, Opponent;
	public static int PlayerProgress;
	public static readonly List<int> PlayerEmojis = new List<int>();
	static readonly Queue<string> toClient = new Queue<string>();

	// Up as soon as the stand-ins load, as a server is before the game starts.
#pragma warning disable CA2255
	[ModuleInitializer]
	internal static void Listen()
	{
		WWW.Server = Answer;
		Engine.OnReset += () => { Users.Clear(); WaitingOpponents.Clear(); Interactions.Clear(); EndMatch(); };
	}
#pragma warning restore CA2255

	static User NewUser(string name)
	{
		User user = new User { ID = Users.Count + 1, hash = Guid.NewGuid().ToString("N") };
		user.name = name ?? "guest" + user.ID;
		Users.Add(user);
		return user;
	}

	static string Json(User user, bool withHash) =>
		withHash ? JsonSerializer.Serialize(new { user.ID, user.hash, user.name }) : JsonSerializer.Serialize(new { user.ID, user.name });

	// An unknown request or user answers nothing, which the client reads as an error.
	static string Answer(string url, Dictionary<string, string> fields)
	{
		string[] path = new Uri(url).AbsolutePath.Trim('/').Split('/');
		if (path.Length == 2 && path[1] == "newuser")
			return Json(NewUser(null), true);
		User user = path.Length == 4 ? Users.Find(u => u.ID.ToString() == path[2] && u.hash == path[3]) : null;
		if (user == null)
			return null;
		switch (path[1])
		{
			case "getuserdata":
				return Json(user, true);
			case "setname":
				string name = fields.GetValueOrDefault("name");
				if (string.IsNullOrWhiteSpace(name) || Users.Exists(u => u != user && u.name == name))
					return "taken";
				user.name = name;
				return "ok";
			case "updatemission":
				user.mission = int.Parse(fields["mission"]);
				return "ok";
			case "reportinteraction":
				Interactions.Add((user.ID, fields["game"]));
				return "ok";
			case "findmatch":
				if (WaitingOpponents.Count == 0)
					return "waiting";
				EndMatch();
				Player = user;
				Opponent = WaitingOpponents[0];
				WaitingOpponents.RemoveAt(0);
				return Json(Opponent, false);
		}
		return null;
	}

	public static void OpponentJoins(string name) => WaitingOpponents.Add(NewUser(name));

	// row: rows ahead of the start; column: the cube in the row. False when no opponent is playing.
	public static bool OpponentMoved(int row, int column) => Tell("move " + row + " " + column);

	// -1 is the mark a client sends when its player dies.
	public static bool OpponentSentEmoji(int id) => Tell("emoji " + id);

	public static bool OpponentLeft()
	{
		bool told = Tell("left");
		Opponent = null;
		return told;
	}

	static bool Tell(string message)
	{
		if (Opponent == null)
			return false;
		toClient.Enqueue(message);
		return true;
	}

	static bool InMatch(int ID) => Player != null && Player.ID == ID;

	public static void SendEmoji(int ID, int emoji)
	{
		if (InMatch(ID))
			PlayerEmojis.Add(emoji);
	}

	public static void SendProgress(int ID, int progress)
	{
		if (InMatch(ID))
			PlayerProgress = progress;
	}

	// The next message for the client, or null.
	public static string Receive(int ID) => InMatch(ID) && toClient.Count > 0 ? toClient.Dequeue() : null;

	public static void Leave(int ID)
	{
		if (InMatch(ID))
			EndMatch();
	}

	static void EndMatch()
	{
		Player = Opponent = null;
		PlayerProgress = 0;
		PlayerEmojis.Clear();
		toClient.Clear();
	}
}
