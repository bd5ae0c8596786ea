// Stands in for UnbiasedTime (a device clock the player cannot cheat by changing the system time): the wall
// clock when the engine started, moved on by the engine's unscaled time, plus UnbiasedTime.Offset, which the
// host sets to move the clock. Cleared by Engine.OnReset.
using System;
using UnityEngine;

public class UnbiasedTime
{
	public static TimeSpan Offset;
	static UnbiasedTime instance;
	readonly DateTime start = DateTime.Now - TimeSpan.FromSeconds(Time.realtimeSinceStartup);

	static UnbiasedTime()
	{
		Engine.OnReset += () => { instance = null; Offset = TimeSpan.Zero; };
	}

	public static UnbiasedTime Instance => instance ?? (instance = new UnbiasedTime());

	public DateTime Now() => start + TimeSpan.FromSeconds(Time.realtimeSinceStartup) + Offset;
}
