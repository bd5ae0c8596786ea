// Stands in for Google Analytics v4 (GoogleAnalyticsV4): the scene component records each logged screen in
// GoogleAnalyticsV4.LoggedScreens instead of sending it; cleared by Engine.OnReset.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
	public static GoogleAnalyticsV4 instance;
	public static readonly List<string> LoggedScreens = new List<string>();

	static GoogleAnalyticsV4()
	{
		Engine.OnReset += () => { instance = null; LoggedScreens.Clear(); };
	}

	void Awake()
	{
		instance = this;
	}

	public void LogScreen(string title) => LoggedScreens.Add(title);
}
