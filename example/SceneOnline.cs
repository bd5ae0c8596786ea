// The online part of the scene: the server's client, both players, the online window and its finding banner,
// the name popup, the emojis bar and markers, and the match HUD.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scene
{
	static readonly string[] onlineEmojis = { "smile", "laugh", "angry", "cry", "cool" };

	static void BuildOnline ()
	{
		Transform root = Make ("Online").transform;
		// The HUD sounds of the online screens, added to the group the other screens may have started.
		AudioManager.ClipGroup hudClips = AudioManager.instance.groups.Find (g => g.name == "hud");
		if (hudClips == null)
			AudioManager.instance.groups.Add (hudClips = RunClips ("hud"));
		foreach (string clip in new[] { "openPopUp", "closePopUp", "tap", "beep", "bell" })
			if (!hudClips.clips.Exists (c => c.name == clip))
				hudClips.clips.Add (RunSound (clip));
		GameObject manager = Make ("OnlineManager", root);
		manager.AddComponent<OnlineManager> ().serverURL = "http://localhost/api07/";
		manager.AddComponent<OnlineManagerHelper> ();
		GameObject settings = Make ("Settings", root);
		settings.AddComponent<SettingsController> ();

		// The opponent's figure wakes only when a match starts: no collider, so wagons and pick-ups ignore it.
		CrossyController player = CrossyController.instance;
		GameObject opponentObject = Make ("Opponent");
		opponentObject.SetActive (false);
		CrossyController opponent = opponentObject.AddComponent<CrossyController> ();
		// Its own curve until its first frame takes the skin's: a move may come in the frame the match starts.
		opponent.jumpCurve = new AnimationCurve (new Keyframe (0, 0), new Keyframe (0.5f, 0.5f), new Keyframe (1, 0));
		opponent.baseHeight = player.baseHeight;
		opponent.moveVelocity = player.moveVelocity;
		PlayersManager players = Make ("PlayersManager", root).AddComponent<PlayersManager> ();
		players.player = player;
		players.opponent = opponent;

		// The online window and its finding banner, whose cancel button shows once the server holds the request.
		OnlineWindow window = Make ("OnlineWindow", root).AddComponent<OnlineWindow> ();
		window.window = Make ("window", window.transform);
		window.window.SetActive (false);
		window.bannersLayout = Make ("banners", window.window.transform).AddComponent<VerticalLayoutGroup> ();
		GameObject bannerObject = Make ("FindingOpponentBanner", root);
		bannerObject.AddComponent<RectTransform> ().sizeDelta = new Vector2 (600, 200);
		bannerObject.SetActive (false);
		FindingOpponentBanner banner = bannerObject.AddComponent<FindingOpponentBanner> ();
		Text findingLabel = ScreensText ("label", bannerObject.transform);
		findingLabel.text = "Looking for an opponent...";
		banner.button = ScreensButton ("cancel-online", bannerObject.transform, window.OnClickCancel).gameObject;
		BannersManager.instance.banners.Add (banner);

		// The name popup: its confirm button hides while the typed name starts with "guest".
		EditNameWindow edit = Make ("EditNameWindow", root).AddComponent<EditNameWindow> ();
		edit.background = Make ("background", edit.transform).AddComponent<Image> ();
		edit.window = Make ("window", edit.transform);
		edit.window.SetActive (false);
		Text title = ScreensText ("title", edit.window.transform);
		title.text = "Choose your name to play online";
		Text warning = ScreensText ("warning", edit.window.transform);
		warning.text = "Names starting with \"guest\" are not allowed";
		edit.playerNameInput = Make ("input", edit.window.transform).AddComponent<InputField> ();
		edit.confirmButton = ScreensButton ("name-confirm", edit.window.transform, edit.OnClickUpdateName).gameObject;
		ScreensButton ("name-close", edit.window.transform, edit.OnHideWindow);
		HostEvents ["type"] = name => {
			if (edit.playerNameInput.gameObject.activeInHierarchy)
				edit.playerNameInput.text = name;
		};

		// The match HUD: clock, both players' rows, the opponent's name and dead mark, the last seconds' countdown.
		StartOnlineWindow playing = Make ("StartOnlineWindow", root).AddComponent<StartOnlineWindow> ();
		playing.playingUI = Make ("playingUI", playing.transform);
		playing.playingUI.SetActive (false);
		HUDController hud = HUDController.instance;
		hud.elapsedTimeLabel = ScreensText ("time", playing.playingUI.transform);
		hud.versusDistance = ScreensText ("versus", playing.playingUI.transform);
		hud.opponentNameLabel = ScreensText ("opponentName", playing.playingUI.transform);
		hud.opponentDiedSprite = Make ("opponentDied", playing.playingUI.transform);
		hud.cuentaAtrasLbl = ScreensText ("countdown", playing.playingUI.transform);
		hud.cuentaAtrasLbl.gameObject.SetActive (false);

		// Emojis: a bar of buttons that slides in, and the bubbles over each player (-1 is the dead marker).
		GameObject emojisObject = Make ("EmojisManager", root);
		emojisObject.SetActive (false);
		EmojisManager emojis = emojisObject.AddComponent<EmojisManager> ();
		emojis.emojisPanel = Make ("emojisPanel", emojisObject.transform);
		emojis.emojisPanel.SetActive (false);
		emojis.emojisBar = Make ("bar", emojis.emojisPanel.transform).AddComponent<RectTransform> ();
		emojis.emojisBar.anchoredPosition = new Vector2 (0, -950);
		emojis.sentEmoji = OnlineBubble ("sentEmoji", emojisObject.transform);
		emojis.receivedEmoji = OnlineBubble ("receivedEmoji", emojisObject.transform);
		emojis.deadSprite = OnlineSprite ("dead");
		emojis.disconnectedSprite = OnlineSprite ("disconnected");
		emojis.appearEmoji = new AnimationCurve (new Keyframe (0, 0), new Keyframe (1, 1));
		emojis.hideEmoji = emojis.appearEmoji;
		emojis.enabledEmojisSprite = OnlineSprite ("emojis on");
		emojis.disabledEmojisSprite = OnlineSprite ("emojis off");
		emojis.emojisStateImage = Make ("emojisState", settings.transform).AddComponent<Image> ();
		emojis.emojis = new List<Emoji> ();
		for (int i = 0; i < onlineEmojis.Length; i++) {
			int id = i;
			emojis.emojis.Add (new Emoji { id = i, emojiSprite = OnlineSprite (onlineEmojis [i]), sounds = new[] { RunSound (onlineEmojis [i]) } });
			ScreensButton ("emoji-" + (i + 1), emojis.emojisBar, () => {
				if (Shown (emojis.opened))
					emojis.OnClickSendEmoji (id);
			});
		}
		ScreensButton ("emojis", emojis.emojisPanel.transform, emojis.OnClickBar);
		ScreensButton ("emojis-switch", settings.transform, emojis.ChangeEmojisState);
		emojisObject.SetActive (true);

		ScreensButton ("online", MenuManager.instance.menus [0].transform, window.StartOnline);
		HostEvents ["opponent-joins"] = name => GameServer.OpponentJoins (name);
		HostEvents ["opponent-moves"] = rowColumn => {
			string[] rc = rowColumn.Split (' ');
			GameServer.OpponentMoved (int.Parse (rc [0]), int.Parse (rc [1]));
		};
		HostEvents ["opponent-emoji"] = n => GameServer.OpponentSentEmoji (int.Parse (n) - 1);
		HostEvents ["opponent-dies"] = _ => GameServer.OpponentSentEmoji (-1);
		HostEvents ["opponent-leaves"] = _ => GameServer.OpponentLeft ();

		AddLook (o => {
			if (window.window.activeSelf && bannerObject.activeSelf)
				o.WriteLine ("Online: " + findingLabel.text + (!banner.button.activeSelf ? "" : banner.button.GetComponent<Button> ().interactable ? " [cancel-online]" : " (cancel soon)"));
			if (edit.window.activeSelf)
				o.WriteLine ("Name popup: " + title.text + ": \"" + edit.playerNameInput.text + "\" -- " + warning.text + (edit.confirmButton.activeSelf ? " [name-confirm]" : ""));
			if (!playing.playingUI.activeSelf)
				return;
			o.WriteLine ("Online match vs " + hud.opponentNameLabel.text + (hud.opponentDiedSprite.activeSelf ? " (dead)" : "") + ": time " + hud.elapsedTimeLabel.text + "  rows " + hud.versusDistance.text);
			if (hud.cuentaAtrasLbl.gameObject.activeSelf)
				o.WriteLine ("Countdown: " + hud.cuentaAtrasLbl.text);
			if (emojis.emojisPanel.activeSelf)
				o.WriteLine (emojis.opened ? "Emojis: " + string.Join (", ", onlineEmojis.Select ((e, i) => "emoji-" + (i + 1) + " " + e)) : "Emojis bar closed [emojis]");
			foreach (GameObject bubble in new[] { emojis.sentEmoji, emojis.receivedEmoji })
				if (bubble.activeSelf)
					o.WriteLine ((bubble == emojis.sentEmoji ? "You: " : "Opponent: ") + bubble.transform.Find ("emoji").GetComponent<Image> ().sprite.name);
		});
	}

	static Sprite OnlineSprite (string name)
	{
		Sprite sprite = Sprite.Create (null, new Rect (0, 0, 64, 64), new Vector2 (0.5f, 0.5f));
		sprite.name = name;
		return sprite;
	}

	/// <summary>A bubble over a player: its background turns toward the player, its emoji shows the sprite.</summary>
	static GameObject OnlineBubble (string name, Transform parent)
	{
		GameObject bubble = Make (name, parent);
		Make ("background", bubble.transform).AddComponent<Image> ();
		Make ("emoji", bubble.transform).AddComponent<Image> ();
		bubble.SetActive (false);
		return bubble;
	}
}
