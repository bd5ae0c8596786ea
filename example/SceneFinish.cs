// The finish part of the scene: finish panels and their widgets, tasks and presents, ads, purchases,
// notifications, recording, cross-promotion and the HUD's options.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Assets.SimpleAndroidNotifications;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public static partial class Scene
{
	/// <summary>
	/// Runs from Build after BuildRun and BuildMarket, so FinishLook can read
	/// MarketController.instance for the skin-challenge widget.
	/// </summary>
	static void BuildFinish ()
	{
		Transform ui = Make ("UI Root").transform;
		ui.position = new Vector3 (0, -10000, 0);
		GameObject cam2d = Make ("Camera2D", ui);
		Camera camera2D = cam2d.AddComponent<Camera> ();
		camera2D.orthographic = true;
		// The same 2D camera is handed to TaskController and HUDController below.
		cam2d.AddComponent<UICamera> ();

		// Services.
		Make ("Ads").AddComponent<AdsController> ();
		Make ("ForcedVideoAds").AddComponent<ForcedVideoAdsController> ();
		Make ("OneSignal").AddComponent<OneSignalController> ();
		Make ("Notifications").AddComponent<KeplerianNotificationsManager> ();
		MoreGamesManager moreGames = Make ("MoreGames").AddComponent<MoreGamesManager> ();
		// The first entry takes its URL from InstallGameWidget.gameURL, so it and the install
		// widget share one address; the percent values are 0.5 and 1.
		moreGames.games = new List<NewGameData> {
			new NewGameData { saveName = "moreGamesRobot", gameName = "robot", gameURL = InstallGameWidget.gameURL, percent = 0.5f },
			new NewGameData { saveName = "moreGamesOther", gameName = "other", gameURL = "https://play.google.com/store/apps/details?id=com.example.othergame", percent = 1f }
		};
		DiamondRobotDataManager inventory = Make ("DiamondRobotData").AddComponent<DiamondRobotDataManager> ();
		// Each item has only an id; LoadItems runs after the list is assigned, since it works on
		// inventory.items.
		inventory.items = new[] { "hat", "glasses", "cape" }.Select (id => new InvItem { id = id }).ToList ();
		inventory.LoadItems ();

		// The store sells the three diamond packs; Purchaser's controller is static, so a new scene starts a new store.
		StoreStandIn.Prices ["com.sybevel.ccdiamonds1"] = 1.99m;
		StoreStandIn.Prices ["com.sybevel.ccdiamonds2"] = 4.99m;
		StoreStandIn.Prices ["com.sybevel.ccdiamonds3"] = 9.99m;
		Purchaser.m_StoreController = null;
		Purchaser purchaser = Make ("Purchaser").AddComponent<Purchaser> ();
		IAPManager iapManager = Make ("IAPManager").AddComponent<IAPManager> ();
		// The bought window holds three state labels and a continue button wired to HideWindow;
		// FinishLook prints whichever of them is active while the window is.
		IAPBoughtWindowCOntroller bought = Make ("IAPBoughtWindow", ui).AddComponent<IAPBoughtWindowCOntroller> ();
		bought.window = Make ("Window", bought.transform);
		bought.processingData = FinishLabel ("Processing purchase...", bought.window.transform).gameObject;
		bought.succesfullData = FinishLabel ("Thank you! Diamonds added", bought.window.transform).gameObject;
		bought.failedData = FinishLabel ("The purchase failed", bought.window.transform).gameObject;
		bought.continueButton = FinishButton ("continue", bought.window.transform, bought.HideWindow);
		// Hidden after its children are made, so FinishLook and the continue button see it as not
		// shown until something activates it.
		bought.window.SetActive (false);

		// Recording.
		EveryPlayController everyPlay = Make ("EveryPlay", ui).AddComponent<EveryPlayController> ();
		everyPlay.recordButton = FinishButton ("record", everyPlay.transform, everyPlay.StartRecording);
		everyPlay.recordingButton = Make ("Recording", everyPlay.transform);
		everyPlay.recordButton.SetActive (false);
		// Recording starts ready; the "recorder" host event turns readiness off with "off" and
		// back on with any other word.
		Everyplay.SetReadyForRecording (true);

		// Tasks and presents.
		Make ("SlotMachine").AddComponent<SlotMachineController> ();
		TaskController task = Make ("Task", ui).AddComponent<TaskController> ();
		task.cam2d = camera2D;
		task.taskInformationPanel = Make ("TaskInformation", task.transform);
		task.taskSprite = Make ("TaskSprite", task.taskInformationPanel.transform).AddComponent<UISprite> ();
		// Empty text so FinishText skips this label until the task code writes to it.
		task.taskLabel = FinishLabel ("", task.taskInformationPanel.transform);
		task.taskCompletedPanel = Make ("TaskCompleted", task.transform);
		FinishLabel ("Task completed!", task.taskCompletedPanel.transform);
		// The key is "open-present"; it counts as shown only while the completed panel and its
		// parents are active.
		FinishButton ("open-present", task.taskCompletedPanel.transform, task.OnClickRewardButton);
		task.openPresentPanel = Make ("OpenPresent", task.transform);
		Make ("SkinHolder", task.openPresentPanel.transform);
		task.presentSprite = Make ("Present", task.openPresentPanel.transform);
		AnimationClip open = new AnimationClip { name = "openPresent", length = 1f };
		Animation presentAnimation = task.presentSprite.AddComponent<Animation> ();
		presentAnimation.playAutomatically = false;
		// A one-second clip added by name and not played automatically, so it runs only when the
		// task code plays it.
		presentAnimation.AddClip (open, open.name);
		task.foundLabel = FinishLabel ("", task.openPresentPanel.transform);
		task.diamondCage = Make ("DiamondCage", task.openPresentPanel.transform);
		// All four start hidden; FinishLook checks the information panel's own flag and the others
		// through activeInHierarchy.
		foreach (GameObject go in new[] { task.taskInformationPanel, task.taskCompletedPanel, task.openPresentPanel, task.foundLabel.gameObject, task.diamondCage })
			go.SetActive (false);

		GameObject presentEffect = Prefab ("presentEffect");
		presentEffect.AddComponent<PoolItem> ();
		presentEffect.AddComponent<ParticleSystem> ();
		// The prefab sits under the inactive Prefabs holder and is registered with PoolManager,
		// which makes the running copies.
		PoolManager.instance.prefabs.Add (presentEffect);
		Make ("ShareWindow").AddComponent<ShareWindowController> ();
		TransitionController transition = Make ("Transition", ui).AddComponent<TransitionController> ();
		transition.fadeImage = Make ("Fade", transition.transform).AddComponent<Image> ();

		// The finish panels: widgets slide in from the left to these heights.
		FinishController finish = Make ("Finish", ui).AddComponent<FinishController> ();
		// Three slots at x 0 and y 350, 50 and -250.
		finish.widgetPositions = new[] { 350f, 50f, -250f }.Select (y => new WidgetPosition { widgetPosition = new Vector3 (0, y, 0) }).ToList ();
		finish.picTex = Make ("Photo", finish.transform).AddComponent<UITexture> ();
		finish.photoWidget = finish.picTex.gameObject;

		// FinishWidget parks it at x -2000; FinishLook and FinishButton count a widget as on
		// screen only while its x is within 1000 of zero.
		BestScoreWidget best = FinishWidget<BestScoreWidget> ("BestScore", "NEW BEST SCORE");
		best.scoreLabel = FinishLabel ("", best.transform);
		finish.bestScoreWidget = best;

		EveryPlayWidget replay = FinishWidget<EveryPlayWidget> ("EveryPlayWidget", "Watch your replay");
		FinishButton ("watch", replay.transform, replay.OnWatchButtonClick);
		// The replay widget is shared by FinishController and the recording controller.
		finish.everyPlayWidget = everyPlay.widget = replay;

		GiftWidget gift = FinishWidget<GiftWidget> ("Gift", null);
		// Gift waits in seconds: 300, 1800, 3600, 7200 and 14400 are 5 minutes, 30 minutes, 1, 2
		// and 4 hours.
		gift.giftTimesInSeconds = new[] { 300, 1800, 3600, 7200, 14400 };
		gift.giftPanel = Make ("GiftPanel", gift.transform);
		FinishLabel ("FREE GIFT", gift.giftPanel.transform);
		gift.infoLabel = FinishLabel ("Next gift in", gift.giftPanel.transform);
		gift.giftTimerLabel = FinishLabel ("", gift.giftPanel.transform);
		gift.takeLabel = FinishLabel ("Your gift is ready!", gift.giftPanel.transform);
		gift.giftButton = FinishButton ("open-gift", gift.giftPanel.transform, gift.OnOpenGift);
		// The open button starts hidden, so a "open-gift" click reports it as not shown until the
		// gift code activates it.
		gift.giftButton.SetActive (false);
		// The flicker's sprite is a UISprite on the button itself.
		gift.giftButton.AddComponent<ButtonsFlicker> ().flickSprite1 = gift.giftButton.AddComponent<UISprite> ();
		finish.giftWidget = gift;

		RateWidget rate = FinishWidget<RateWidget> ("Rate", "Do you like the game? Rate us!");
		rate.rateButton = FinishButton ("rate", rate.transform, rate.RateGame);
		FinishButton ("close-rate", rate.transform, rate.CloseWidget);
		finish.rateGameWidget = rate;

		IAPWidget iap = FinishWidget<IAPWidget> ("IAP", "Diamonds offer");
		iap.diamondsQuantityLabel = FinishLabel ("", iap.transform);
		iap.priceLbl = FinishLabel ("", iap.transform);
		iap.infoLabel = FinishLabel ("Get more diamonds!", iap.transform);
		iap.boughtLabel = FinishLabel ("Bought!", iap.transform);
		iap.purchaseButton = FinishButton ("buy", iap.transform, iap.PurchaseDiamonds);
		finish.iapWidget = iap;

		InstallGameWidget install = FinishWidget<InstallGameWidget> ("InstallGame", "Install our new game and win diamonds:");
		install.rewardLabel = FinishLabel ("", install.transform);
		FinishButton ("install", install.transform, install.ClickInstallGame);
		finish.installGameWidget = install;
		// Only the install widget goes in this list; the three video widgets are kept in their own
		// list below.
		finish.widgets = new List<WidgetBehaviour> { install };

		finish.videoWidgets = new List<WidgetBehaviour> ();
		// Each tuple gives the bonus type, the button suffix and the widget's text, making the
		// keys "video-diamonds", "video-challenge" and "video-skin".
		foreach (var v in new[] { (VideoWidget.BonusType.FreeCoins, "diamonds", "Watch a video and win diamonds"),
			(VideoWidget.BonusType.Challenge, "challenge", "Watch a video and play a challenge"),
			(VideoWidget.BonusType.WinSkin, "skin", "Watch a video and try to win this skin") }) {
			VideoWidget video = FinishWidget<VideoWidget> ("Video " + v.Item2, null);
			video.bonusType = v.Item1;
			video.text = FinishLabel (v.Item3, video.transform);
			video.videoButton = FinishButton ("video-" + v.Item2, video.transform, video.ShowVideo);
			video.rewardParent = Make ("Reward", video.transform);
			FinishLabel ("You won", video.rewardParent.transform);
			video.rewardText = FinishLabel ("", video.rewardParent.transform);
			// The reward part starts hidden, so FinishText leaves out "You won" until it is shown.
			video.rewardParent.SetActive (false);
			video.skinParent = Make ("Skin", video.transform).transform;
			finish.videoWidgets.Add (video);
		}

		// The HUD's options: buttons that rise from the bottom while the finish is shown.
		HUDController hud = Make ("HUD", ui).AddComponent<HUDController> ();
		hud.camera2D = camera2D;
		hud.mainCamera = Camera.main;
		hud.options = Make ("Options", hud.transform).AddComponent<OptionsWidget> ();
		hud.options.widgets = new List<WidgetBehaviour> ();
		// Two option buttons, "play" and "restore".
		foreach (var o in new (string, Action)[] { ("play", finish.OnClickPlayButton), ("restore", purchaser.RestorePurchases) }) {
			OptionButtonWidget button = FinishButton (o.Item1, hud.options.transform, o.Item2).AddComponent<OptionButtonWidget> ();
			// With its collider disabled, FinishButton's check refuses the click, so the option
			// can't be pressed until something enables the collider.
			button.gameObject.AddComponent<BoxCollider> ().enabled = false;
			// Laid out 200 apart from x 0 at y -550: the first at (0, -550), the second at (200,
			// -550); FinishLook lists an option only once it is above y -500.
			button.transform.localPosition = new Vector3 (hud.options.widgets.Count * 200, -550, 0);
			button.mTween = FinishTween (button.gameObject);
			// From and to are both the resting place, so the tween moves nothing until it is given
			// a new target.
			button.mTween.from = button.mTween.to = button.transform.localPosition;
			hud.options.widgets.Add (button);
		}

		// These actions never call Shown, so Click leaves pressed at true and always reports them
		// as pressed.
		Buttons ["buy-1"] = iapManager.BuyFirst;
		Buttons ["buy-2"] = iapManager.BuySecond;
		Buttons ["buy-3"] = iapManager.BuyThird;
		foreach (InvItem item in inventory.items)
			Buttons ["equip-" + item.id] = () => {
				item.equipped = !item.equipped;
				inventory.SaveItems ();
			};

		// "ready" and "gone" set whether an ad is available; any other word ends the showing ad:
		// "finished", "skipped", or Failed for anything else.
		HostEvents ["ad"] = arg => {
			if (arg == "ready" || arg == "gone")
				Advertisement.SetReady (arg == "ready");
			else
				Advertisement.CompleteShow (arg == "finished" ? ShowResult.Finished : arg == "skipped" ? ShowResult.Skipped : ShowResult.Failed);
		};
		// Moves the game clock by the given seconds: "clock 300" adds five minutes, and a negative
		// number moves it back.
		HostEvents ["clock"] = arg => UnbiasedTime.Offset += TimeSpan.FromSeconds (double.Parse (arg, CultureInfo.InvariantCulture));
		HostEvents ["recorder"] = arg => Everyplay.SetReadyForRecording (arg != "off");
		// The argument is ignored; the game named by GameController's otherGamePackage is added to
		// the installed packages.
		HostEvents ["install-game"] = arg => AndroidJavaObject.InstalledPackages.Add (GameController.instance.otherGamePackage);

		AddLook (o => FinishLook (o, everyPlay, inventory));
	}

	static void FinishLook (TextWriter o, EveryPlayController everyPlay, DiamondRobotDataManager inventory)
	{
		TaskController task = TaskController.instance;
		// The text starts with the skin challenge's item name in a skin challenge, or the mission
		// otherwise.
		if (task.taskInformationPanel.activeSelf)
			o.WriteLine ((VariablesGenerales.gameType == GameType.SkinChallenge ? "Skin challenge (" + task.currentItemChallengue.name + "): "
				: "Task (" + task.currentMission + "): ") + task.taskLabel.text);
		if (task.taskCompletedPanel.activeInHierarchy)
			o.WriteLine ("Panel: " + FinishText (task.taskCompletedPanel.transform));
		if (task.openPresentPanel.activeInHierarchy)
			o.WriteLine ("Present: " + (task.foundLabel.gameObject.activeSelf ? task.foundLabel.text : "opening..."));
		if (IAPBoughtWindowCOntroller.instance.window.activeInHierarchy)
			o.WriteLine ("Purchase: " + FinishText (IAPBoughtWindowCOntroller.instance.window.transform));
		// A widget is printed only if active, within 1000 of x zero and carrying text; a WinSkin
		// video also names the skin at skinChallengeID in the market's items.
		foreach (WidgetBehaviour w in FinishController.instance.currentWidgets)
			if (w.gameObject.activeInHierarchy && Mathf.Abs (w.transform.localPosition.x) < 1000 && FinishText (w.transform) != "")
				o.WriteLine ("Widget: " + FinishText (w.transform) + (w is VideoWidget v && v.bonusType == VideoWidget.BonusType.WinSkin
					? " (skin " + MarketController.instance.items [VariablesGenerales.skinChallengeID].name + ")" : ""));
		// The record controls' text, followed by the option buttons that are active and raised
		// above y -500.
		string buttons = FinishText (everyPlay.transform) + " " + string.Join (" ", HUDController.instance.options.widgets
			.Where (b => b.gameObject.activeInHierarchy && b.transform.localPosition.y > -500).Select (b => b.name));
		if (buttons.Trim () != "")
			o.WriteLine ("Buttons: " + buttons.Trim ());
		if (Everyplay.IsRecording ())
			o.WriteLine ("Recording the run");
		if (Advertisement.isShowing)
			o.WriteLine ("An ad is playing (host ad finished|skipped|failed)");
		if (Everyplay.SharingModalShown && GameController.instance.gState == GameController.GameState.Finished)
			o.WriteLine ("Sharing the replay (meters " + Everyplay.Metadata.GetValueOrDefault ("meters") + ")");
		if (Application.LastOpenedURL != null)
			o.WriteLine ("Store page opened: " + Application.LastOpenedURL);
		// Only the last posted push, then every scheduled local notification with its delay
		// rounded to whole seconds.
		IEnumerable<string> notices = OneSignal.PostedNotifications.TakeLast (1).Select (n => "push \"" + ((Dictionary<string, string>)n ["contents"]) ["en"] + "\" at " + n ["send_after"])
			.Concat (NotificationManager.Scheduled.Select (n => n.Title + " after " + TimeSpan.FromSeconds (Math.Round (n.Delay.TotalSeconds))));
		if (notices.Any ())
			o.WriteLine ("Notices: " + string.Join ("; ", notices));
		if (inventory.items.Any (i => i.equipped))
			o.WriteLine ("Equipped: " + string.Join (", ", inventory.items.Where (i => i.equipped).Select (i => i.id)));
	}

	// The texts of the active labels and the names of the active buttons below t, in order.
	static string FinishText (Transform t)
	{
		// Walks the children in order: a child with non-empty label text gives that text,
		// otherwise a child whose name starts with "[" gives its name, and then its own children
		// are added after it.
		List<string> parts = new List<string> ();
		foreach (Transform c in t) {
			// An inactive child is skipped with its whole subtree.
			if (!c.gameObject.activeSelf)
				continue;
			UILabel label = c.GetComponent<UILabel> ();
			if (label != null && label.text != "")
				parts.Add (label.text);
			else if (c.name.StartsWith ("["))
				parts.Add (c.name);
			// The recursion adds the subtree's text after the child's own, so "Processing
			// purchase..." then "[continue]" give "Processing purchase... [continue]".
			parts.Add (FinishText (c));
		}
		// Empty parts are dropped so that blank subtrees leave no double spaces.
		return string.Join (" ", parts.Where (p => p != "")).Trim ();
	}

	static UILabel FinishLabel (string text, Transform parent)
	{
		UILabel label = Make ("Label", parent).AddComponent<UILabel> ();
		label.text = text;
		return label;
	}

	static GameObject FinishButton (string name, Transform parent, Action click)
	{
		// The bracketed name is how FinishText tells buttons apart; the key is the bare name, and
		// a later button of the same name replaces the earlier key.
		GameObject button = Make ("[" + name + "]", parent);
		Buttons [name] = () => {
			WidgetBehaviour widget = button.GetComponentInParent<WidgetBehaviour> ();
			Collider collider = button.GetComponent<Collider> ();
			// Shown needs the button active in the hierarchy, any enclosing widget within 1000 of
			// x zero, and any collider enabled; when it fails it stores false, so Click reports
			// the button as not shown.
			if (Shown (button.activeInHierarchy && (widget == null || Mathf.Abs (widget.transform.localPosition.x) < 1000) && (collider == null || collider.enabled)))
				click ();
		};
		return button;
	}

	static TweenPosition FinishTween (GameObject go)
	{
		TweenPosition tween = go.AddComponent<TweenPosition> ();
		// Disabled so it does not run until the widget code sets and starts it.
		tween.enabled = false;
		return tween;
	}

	// A finish widget waits off screen on the left, with its title.
	static T FinishWidget<T> (string name, string title) where T : WidgetBehaviour
	{
		// Needs FinishController.instance, so it is called only after the Finish object is made.
		GameObject go = Make (name, FinishController.instance.transform);
		// At x -2000 it lies past the 1000 threshold, so it counts as off screen until it slides
		// in.
		go.transform.localPosition = new Vector3 (-2000, 0, 0);
		T widget = go.AddComponent<T> ();
		widget.mTween = FinishTween (go);
		if (title != null)
			FinishLabel (title, go.transform);
		return widget;
	}
}
