// Stands in for Google Play Games (GooglePlayGames): achievement steps are counted here, never sent. It is the
// platform behind Social, so it is signed in exactly when Social.localUser is (signed out unless a test signs
// in); calls made while signed out answer false. Cleared by Engine.OnReset.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		public static readonly PlayGamesPlatform Instance = new PlayGamesPlatform();
		public readonly Dictionary<string, int> AchievementSteps = new Dictionary<string, int>();

		PlayGamesPlatform()
		{
			Engine.OnReset += AchievementSteps.Clear;
		}

		public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
		{
			bool ok = Social.localUser.authenticated;
			if (ok) AchievementSteps[achievementID] = (AchievementSteps.TryGetValue(achievementID, out int n) ? n : 0) + steps;
			callback?.Invoke(ok);
		}
	}
}
