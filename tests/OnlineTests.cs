using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class OnlineTests
{
	static OnlineManager Online => OnlineManager.instance;
	static EmojisManager Emojis => EmojisManager.instance;

	static void Start ()
	{
		Scene.Build (7);
		Engine.Run (1f);
	}

	static void Type (string name)
	{
		// The frame lets the name field react to the typed text, such as showing or hiding the
		// confirm button.
		Scene.HostEvent ("type " + name);
		Engine.Frame ();
	}

	static void Confirm (string name)
	{
		Type (name);
		Scene.Click ("name-confirm");
		Engine.Run (0.5f);
	}

	/// <summary>Named, matched with Bob: the match is on.</summary>
	static void Match ()
	{
		Start ();
		Scene.Click ("online");
		Confirm ("Ann");
		Scene.HostEvent ("opponent-joins Bob");
		// 1.1 seconds is enough for the matching to move the challenge from finding to playing.
		Engine.Run (1.1f);
	}

	static string EmojiShown (GameObject bubble)
	{
		// A hidden bubble yields null, so callers can check for both "no emoji" and "which emoji"
		// with one value.
		return bubble.activeSelf ? bubble.transform.Find ("emoji").GetComponent<Image> ().sprite.name : null;
	}

	[Fact]
	public void OnlineMatchFromNameToFinish ()
	{
		Start ();
		Scene.Click ("online");
		Confirm ("Ann");
		Assert.Equal ("Ann", Online.yourPlayer.name);
		Assert.True (OnlineWindow.instance.window.activeSelf);
		Assert.True (BannersManager.instance.GetBanner (typeof (FindingOpponentBanner)).gameObject.activeSelf);
		Assert.Equal (OnlineManager.OnlineChallengeState.finding, Online.challengeState);

		Scene.HostEvent ("opponent-joins Bob");
		Engine.Run (1.1f);
		Assert.Equal (OnlineManager.OnlineChallengeState.playing, Online.challengeState);
		Assert.False (OnlineWindow.instance.window.activeSelf);
		Assert.Equal ("Bob", HUDController.instance.opponentNameLabel.text);
		Assert.True (PlayersManager.instance.opponent.gameObject.activeSelf);
		Assert.Same (PlayersManager.instance.player, CrossyController.instance);

		Scene.Hop ("up");
		Scene.HostEvent ("opponent-moves 2 4");
		Engine.Run (0.5f);
		// The label shows this player's rows first: one hop against the opponent's 2 gives "1 -
		// 2".
		Assert.Equal ("1 - 2", HUDController.instance.versusDistance.text);
		Assert.Equal (1, GameServer.PlayerProgress);

		// Click returns false while the emoji panel is closed, so emoji buttons work only after
		// "emojis" opens it.
		Assert.False (Scene.Click ("emoji-2"));
		Scene.Click ("emojis");
		Scene.Click ("emoji-2");
		Scene.HostEvent ("opponent-emoji 3");
		Engine.Run (0.5f);
		Assert.Equal ("laugh", EmojiShown (Emojis.sentEmoji));
		// The button "emoji-2" sends index 1, shown as "laugh", while the opponent's index 3 is
		// shown as "angry". A received emoji is hidden again within three seconds.
		Assert.Equal (new[] { 1 }, GameServer.PlayerEmojis);
		Assert.Equal ("angry", EmojiShown (Emojis.receivedEmoji));
		Engine.Run (3f);
		Assert.Null (EmojiShown (Emojis.receivedEmoji));

		// About 27 more seconds end the timed match, and with 1 row against 2 the first banner is
		// a loss that shows the same score.
		Engine.Run (27f);
		Assert.Equal (OnlineManager.OnlineChallengeState.none, Online.challengeState);
		Assert.True (FinishWindow.instance.window.activeSelf);
		LostOnlineChallengeBanner lost = (LostOnlineChallengeBanner)FinishWindow.instance.currentBanners [0];
		Assert.Equal ("1 - 2", lost.scoreLabel.text);
		Assert.Equal ("Bob", lost.opponentLabel.text);
		Assert.Null (GameServer.Player);
		// The run hid the menu: no new search before the finish's menu.
		Scene.Click ("online");
		Assert.False (OnlineWindow.instance.window.activeSelf);

		// The online finish leads back to the menu, which ends the online mode.
		Scene.Click ("menu");
		Engine.Run (0.5f);
		Assert.True (MenuManager.instance.menus [0].activeSelf);
		Assert.Equal (GameType.Normal, VariablesGenerales.gameType);
		Assert.False (PlayersManager.instance.opponent.gameObject.activeSelf);
		Assert.False (StartOnlineWindow.instance.playingUI.activeSelf);
		Assert.Empty (Engine.Errors);
	}

	[Fact]
	public void GuestNameBlocksOnlineAndHidesConfirm ()
	{
		Start ();
		// The opponent is already waiting before the player has a name, which matters for the last
		// step.
		GameServer.OpponentJoins ("Bob");
		Scene.Click ("online");
		Engine.Frame ();
		GameObject confirm = EditNameWindow.instance.confirmButton;
		Assert.True (EditNameWindow.instance.window.activeSelf);
		// The default name starts with "guest", so pressing online opens the name popup with
		// confirm hidden instead of a search.
		Assert.StartsWith ("guest", Online.yourPlayer.name);
		Assert.False (confirm.activeSelf);
		Assert.False (OnlineWindow.instance.window.activeSelf);
		Assert.Equal (OnlineManager.OnlineChallengeState.none, Online.challengeState);

		Type ("guest7");
		// The guest check is case sensitive: "guest7" keeps confirm hidden and "Guest7" shows it.
		Assert.False (confirm.activeSelf);
		Type ("Guest7");
		Assert.True (confirm.activeSelf);

		// A name the server refuses (taken) keeps the popup open.
		Confirm ("Bob");
		Assert.True (EditNameWindow.instance.window.activeSelf);
		Assert.StartsWith ("guest", Online.yourPlayer.name);
		Assert.Equal (OnlineManager.OnlineChallengeState.none, Online.challengeState);

		Confirm ("Ann");
		Assert.False (EditNameWindow.instance.window.activeSelf);
		Assert.Equal ("Ann", SettingsController.instance.newName);
		// Bob, still waiting, is matched at once.
		Assert.Equal (OnlineManager.OnlineChallengeState.playing, Online.challengeState);
		Assert.Empty (Engine.Errors);
	}

	[Fact]
	public void EmojisOffStillShowDeadMarker ()
	{
		Match ();
		Scene.Click ("emojis-switch");
		// The switch stores 0 under "emojisEnabled", which defaults to 1 when the key is missing.
		Assert.Equal (0, PlayerPrefs.GetInt ("emojisEnabled", 1));
		Scene.HostEvent ("opponent-emoji 1");
		Engine.Run (0.5f);
		Assert.Null (EmojiShown (Emojis.receivedEmoji));

		Scene.HostEvent ("opponent-dies");
		Engine.Run (3f);
		// The dead marker is still shown in the received bubble while emojis are off, and it stays
		// past three seconds.
		Assert.Equal ("dead", EmojiShown (Emojis.receivedEmoji));
		Assert.True (HUDController.instance.opponentDiedSprite.activeSelf);
		Assert.True (Online.opponentPlayer.died);
		Assert.Empty (Engine.Errors);
	}

	[Fact]
	public void CountdownBeepsEachNumberOnce ()
	{
		Match ();
		// 25 seconds bring the match close to its end, so the loop below sees the whole countdown
		// frame by frame.
		Engine.Run (25f);
		AudioManager audio = AudioManager.instance;
		List<string> heard = new List<string> (), shown = new List<string> ();
		while (Online.challengeState == OnlineManager.OnlineChallengeState.playing) {
			Engine.Frame ();
			// A fresh source per sound heard, so that each one-shot is counted.
			if (audio.source.LastOneShot != null) {
				heard.Add (audio.source.LastOneShot.name);
				audio.source = audio.gameObject.AddComponent<AudioSource> ();
			}
			string text = HUDController.instance.cuentaAtrasLbl.text;
			// A value is recorded only when the label changes, so each number is seen once however
			// many frames it stays.
			if (shown.Count == 0 || shown [shown.Count - 1] != text)
				shown.Add (text);
		}
		Assert.Equal (new[] { "", "3", "2", "1", "FINISH" }, shown);
		// Other clips are filtered out, which leaves three beeps for 3, 2, 1 and two bells.
		Assert.Equal (new[] { "beep", "beep", "beep", "bell", "bell" }, heard.FindAll (c => c == "beep" || c == "bell"));
		Assert.False (HUDController.instance.cuentaAtrasLbl.gameObject.activeSelf);
		Assert.Empty (Engine.Errors);
	}

	[Theory]
	[InlineData (0, typeof (WinOnlineChallengeBanner))]
	[InlineData (1, typeof (DrawOnlineChallengeBanner))]
	public void FinishByProgress (int opponentRows, Type banner)
	{
		Match ();
		Scene.Hop ("up");
		// This player always makes one row. An opponent at 0 rows gives a win banner and one at 1
		// row gives a draw.
		if (opponentRows > 0)
			Scene.HostEvent ("opponent-moves " + opponentRows + " 4");
		Engine.Run (30f);
		Assert.Equal (1, Online.yourPlayer.progress);
		Assert.IsType (banner, FinishWindow.instance.currentBanners [0]);
	}
}
