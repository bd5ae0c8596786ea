using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.SimpleAndroidNotifications;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using Xunit;

public class FinishTests
{
	static FinishController Finish => FinishController.instance;
	static int Currency => VirtualCurrency.instance.currency;
	/// <summary>
	/// A widget counts as shown only while active and within 1000 units of the centre horizontally,
	/// so one that has slid off to the side is left out even though it is still active.
	/// </summary>
	static List<WidgetBehaviour> Shown => Finish.currentWidgets.Where (w => w.gameObject.activeInHierarchy && Mathf.Abs (w.transform.localPosition.x) < 1000).ToList ();

	static void Start ()
	{
		Scene.Build (3);
		// One second of engine time lets the scene's start-up finish before the first input.
		Engine.Run (1f);
	}

	static void Click (string name, float seconds = 0.5f)
	{
		// Asserting the result means a button that is missing or hidden fails the test here,
		// rather than at some later check.
		Assert.True (Scene.Click (name));
		Engine.Run (seconds);
	}

	static void Host (string e, float seconds = 0.5f)
	{
		Assert.True (Scene.HostEvent (e));
		Engine.Run (seconds);
	}

	static void Die ()
	{
		// One hop starts the run and the direct OnLost call ends it; the three seconds give the
		// finish widgets time to come in, which the menu case in the first test shows is not done
		// after 1.5 seconds.
		Scene.Hop ("up");
		GameController.instance.OnLost ();
		Engine.Run (3f);
	}

	static void Play ()
	{
		Click ("play", 0.1f);
		// A forced ad may be shown before the run; finishing it lets the run start.
		if (Advertisement.isShowing)
			Advertisement.CompleteShow (ShowResult.Finished);
		Engine.Run (2f);
	}

	static void DieUntil (Func<WidgetBehaviour, bool> shown)
	{
		Die ();
		// The widgets offered can differ from one finish to the next, so this tries up to 21
		// finishes in all and fails if the wanted widget never appears.
		for (int i = 0; i < 20 && !Shown.Any (shown); i++) {
			Play ();
			Die ();
		}
		Assert.Contains (Shown, w => shown (w));
	}

	static Func<WidgetBehaviour, bool> Video (VideoWidget.BonusType type) => w => w is VideoWidget v && v.bonusType == type;

	static string Look ()
	{
		StringWriter o = new StringWriter ();
		// Scene.Look writes the visible screen as text, and tests look for substrings in it.
		Scene.Look (o);
		return o.ToString ();
	}

	[Fact]
	public void FinishShowsItsWidgetsInOrderThenPlayCloses ()
	{
		Start ();
		// Recording before dying is what brings the sharing widget onto the finish screen.
		Click ("record");
		Die ();
		Assert.Equal (new[] { Finish.bestScoreWidget, Finish.everyPlayWidget, Finish.giftWidget }, Shown);
		// The widgets are stacked from the top, 300 units apart.
		Assert.Equal (new[] { 350f, 50f, -250f }, Shown.Select (w => w.transform.localPosition.y));
		Assert.Contains ("Widget: NEW BEST SCORE 1", Look ());
		Assert.Contains ("Buttons: [play] [restore]", Look ());
		Play ();
		Assert.DoesNotContain ("Widget:", Look ());
		Assert.Equal (GameController.GameState.WaitingToStart, GameController.instance.gState);

		// The menu closes them too, even while they still come in; the next run hides the menu.
		Scene.Hop ("up");
		GameController.instance.OnLost ();
		Engine.Run (1.5f);
		// Menu is clicked only 1.5 seconds after the loss, while the widgets are still arriving.
		Click ("menu", 2f);
		Assert.DoesNotContain ("Widget:", Look ());
		Assert.DoesNotContain ("[play]", Look ());
		Assert.True (MenuManager.instance.menus [0].activeSelf);
		Scene.Hop ("up");
		Assert.False (MenuManager.instance.menus [0].activeSelf);
		Assert.Empty (Engine.Errors);
	}

	[Fact]
	public void VideoWidgetsOnlyWithAnAdReady_FreeDiamondsFirst ()
	{
		Start ();
		// The gift is turned off, the best score is raised and the other game is marked as
		// installed, so that with no ad ready the finish shows nothing at all.
		PlayerPrefs.SetInt ("GiftEnabled", 0);
		ScoreManager.instance.bestScore = 40;
		AndroidJavaObject.InstalledPackages.Add (GameController.instance.otherGamePackage);
		Die ();
		Assert.Empty (Shown);
		Play ();
		Host ("ad ready");
		Die ();
		Assert.Equal (2, Shown.Count);
		Assert.True (Video (VideoWidget.BonusType.FreeCoins) (Shown [0]));
		Assert.False (Video (VideoWidget.BonusType.FreeCoins) (Shown [1]));
	}

	[Fact]
	public void GiftCountsDownOpensAndStartsTheNextOne ()
	{
		Start ();
		MarketController.instance.items.ForEach (i => i.canBuy = false);
		Die ();
		GiftWidget gift = GiftWidget.instance;
		Assert.Contains (gift, Shown);
		// "04:5" means the countdown shows just under five minutes, which the 300-second clock
		// move then uses up.
		Assert.StartsWith ("04:5", gift.giftTimerLabel.text);
		Assert.False (gift.giftButton.activeSelf);
		Host ("clock 300");
		Assert.Contains ("Your gift is ready! [open-gift]", Look ());
		int before = Currency;
		Click ("open-gift", 6f);
		// Range(10, 10) yields 10 to 19, so the gift must be worth 100, 110, up to 190.
		Assert.Contains (Currency - before, Enumerable.Range (10, 10).Select (i => i * 10));
		Assert.False (gift.giftPanel.activeSelf);
		Assert.Equal (1, PlayerPrefs.GetInt ("giftID"));
		Assert.False (gift.MayShow ());
		Assert.InRange (gift.GetLeftSeconds (), 1790, 1800);
		// After 901 seconds the widget may show again even though the next gift is still about 900
		// seconds off; it then shows the countdown to the next gift.
		Host ("clock 901");
		Assert.True (gift.MayShow ());
		Play ();
		Die ();
		Assert.Contains ("Widget: FREE GIFT Next gift in", Look ());
		Assert.Empty (Engine.Errors);
	}

	[Fact]
	public void ChallengeTaskIsPickedDoneAndRewarded ()
	{
		Start ();
		VariablesGenerales.gameType = GameType.Challenge;
		SlotMachineController slot = SlotMachineController.instance;
		// With a single value in each list, the slot machine can only set a task of three meters
		// or one second, rewarding 30.
		slot.metersTargets = new[] { 3 };
		slot.timeTargets = new[] { 1 };
		slot.diamondsTargets = slot.creepersTargets = new[] { 0 };
		slot.rewardValues = new[] { 30 };
		// One frame lets the task controller take up the task it was given.
		Engine.Frame ();
		TaskController task = TaskController.instance;
		Assert.Contains ("Task (" + task.currentMission + "): 0/", Look ());
		Scene.Hop ("up");
		Scene.Hop ("up");
		Engine.Run (2f);
		Assert.Contains ("Panel: Task completed! [open-present]", Look ());
		int before = Currency;
		Click ("open-present", 8f);
		Assert.InRange (Currency - before, 89, 108);
		Assert.NotEmpty (Shown);
		Assert.Empty (Engine.Errors);
	}

	[Theory]
	[InlineData (SlotMachineController.missionTypes.meters)]
	[InlineData (SlotMachineController.missionTypes.time)]
	[InlineData (SlotMachineController.missionTypes.diamonds)]
	[InlineData (SlotMachineController.missionTypes.creepers)]
	public void TaskCompletesAtItsThreshold (SlotMachineController.missionTypes type)
	{
		Start ();
		VariablesGenerales.gameType = GameType.Challenge;
		Scene.Hop ("up");
		TaskController task = TaskController.instance;
		task.currentMission = type;
		// off -1 leaves the task one short of its threshold and off 0 meets it, so the finished
		// count must go from 0 to 1. Time, for example: 10 − 1.5 frames is still half a frame
		// short after one frame, while 10 − 0.5 frames is half a frame past it. Diamonds go from 4
		// of 5 to 5 of 5.
		foreach (int off in new[] { -1, 0 }) {
			if (type == SlotMachineController.missionTypes.meters)
				task.metersTarget = CrossyController.instance.forwardDistance + 1 - off;
			else if (type == SlotMachineController.missionTypes.time)
				task.timer = (task.timeTarget = 10) - Engine.FrameTime * (0.5f - off);
			else if (type == SlotMachineController.missionTypes.diamonds)
				task.takenDiamonds = (task.diamondsTarget = 5) + off;
			else
				task.explodedCreepers = (task.creepersTarget = 2) + off;
			Engine.Frame ();
			Assert.Equal (off + 1, task.tasksInSessionFinished);
		}
	}

	[Theory]
	[InlineData (true)]
	[InlineData (false)]
	public void SkinChallengeFromAVideo (bool won)
	{
		Start ();
		// The skin that was worn is kept, because a lost challenge has to leave it on.
		MarketItemInfo worn = MarketController.instance.selectedItem;
		Host ("ad ready");
		DieUntil (Video (VideoWidget.BonusType.WinSkin));
		MarketItemInfo item = TaskController.instance.currentItemChallengue;
		item.metersChallengue = 3;
		Click ("video-skin");
		Host ("ad finished", 2f);
		Assert.Same (item, MarketController.instance.selectedItem);
		Assert.Contains ("Skin challenge (" + item.name + "): 0/3", Look ());
		if (won) {
			Scene.Hop ("up");
			Scene.Hop ("up");
			Engine.Run (6f);
		} else
			Die ();
		Assert.Equal (won, item.unlocked);
		Assert.Equal (won ? 1 : 0, PlayerPrefs.GetInt ("skin" + item.id));
		Assert.Equal (won, Look ().Contains ("Quest: Go forward 2/2 DONE"));
		Assert.Same (won ? item : worn, MarketController.instance.selectedItem);
		Assert.Empty (Engine.Errors);
	}

	[Fact]
	public void PurchasesFailUnpaidPayWhenPaidAndRestore ()
	{
		Start ();
		IAPBoughtWindowCOntroller window = IAPBoughtWindowCOntroller.instance;
		Click ("buy-1");
		Assert.Contains ("Purchase: The purchase failed [continue]", Look ());
		Assert.Equal (0, Currency);
		Click ("continue");
		Assert.False (window.window.activeSelf);
		int[] diamonds = { 400, 1500, 5000 };
		for (int i = 0; i < 3; i++) {
			int before = Currency;
			// PayNextPurchase covers only one purchase, so it is set again before each pack; the
			// packs give 400, 1500 and 5000 diamonds.
			StoreStandIn.PayNextPurchase = true;
			Click ("buy-" + (i + 1));
			Assert.Equal (before + diamonds [i], Currency);
			Assert.True (window.succesfullData.activeSelf);
		}
		// On iPhone, restore shows a panel, which must close again once the restore has run.
		Application.platform = RuntimePlatform.IPhonePlayer;
		Die ();
		Click ("restore", 0.1f);
		Assert.True (MarketController.instance.restorePurchasesPanel.activeSelf);
		Engine.Run (2f);
		Assert.False (MarketController.instance.restorePurchasesPanel.activeSelf);
		Assert.Empty (Engine.Errors);
	}

	[Fact]
	public void RewardedVideosAndTheForcedAdPercent ()
	{
		Start ();
		ForcedVideoAdsController forced = ForcedVideoAdsController.instance;
		PlayerPrefs.SetInt ("GiftEnabled", 0);
		AndroidJavaObject.InstalledPackages.Add (GameController.instance.otherGamePackage);
		Host ("ad ready");
		Die ();
		VideoWidget coins = Shown.OfType<VideoWidget> ().First ();
		int before = Currency;
		Click ("video-diamonds");
		Host ("ad finished");
		Assert.InRange (coins.giveCoins, 15, 44);
		Assert.Equal (before + coins.giveCoins, Currency);
		Assert.Contains ("You won " + coins.giveCoins, Look ());
		Assert.Equal (new[] { coins }, Shown.OfType<VideoWidget> ());
		Assert.Equal (0, forced.curPercent);
		Play ();
		// The forced-ad percentage in PlayerPrefs rises by 10 with each play, from 10 here to 20
		// after the next play.
		Assert.Equal (10, PlayerPrefs.GetInt ("adPercent"));
		MarketController.instance.items.ForEach (i => i.unlocked = true);
		Die ();
		Assert.Contains ("Watch a video and win diamonds [video-diamonds]", Look ());
		Assert.Contains (Shown, w => Video (VideoWidget.BonusType.Challenge) (w));
		// Setting the current percent to 100 forces an ad at the next play, which the count of
		// forced videos records.
		forced.curPercent = 100;
		Click ("play");
		Assert.True (Advertisement.isShowing);
		Assert.Equal (20, PlayerPrefs.GetInt ("adPercent"));
		Assert.Equal (1, forced.forcedVideoCount);
		Assert.Empty (Engine.Errors);
	}

	[Fact]
	public void SkippedVideoGivesNothing_ChallengeVideoStartsATask ()
	{
		Start ();
		Host ("ad ready");
		DieUntil (Video (VideoWidget.BonusType.Challenge));
		int before = Currency;
		Click ("video-diamonds");
		Host ("ad skipped");
		Assert.Equal (before, Currency);
		Assert.Empty (Shown.OfType<VideoWidget> ());
		DieUntil (Video (VideoWidget.BonusType.Challenge));
		Click ("video-challenge");
		Host ("ad finished", 2f);
		Assert.Equal (GameType.Challenge, VariablesGenerales.gameType);
		Assert.True (TaskController.instance.hasMission);
	}

	[Fact]
	public void GiftPushAndChestNotices ()
	{
		Start ();
		PlayerPrefs.SetInt ("videoChestsTaken", 2);
		Host ("ad ready");
		Die ();
		// Single also checks that this finish posts exactly one push, due about 300 seconds ahead.
		Dictionary<string, object> push = OneSignal.PostedNotifications.Single ();
		Assert.Equal ("Hey! Come and take your gift!", ((Dictionary<string, string>)push ["contents"]) ["en"]);
		Assert.InRange ((DateTime.Parse ((string)push ["send_after"]) - UnbiasedTime.Instance.Now ().ToUniversalTime ()).TotalSeconds, 295, 300);
		Click ("take-free-diamonds");
		Click ("take-free-diamonds-video");
		Host ("ad finished");
		// The reminder comes 3600 seconds after the free-chest notice: 14400 + 3600 = 18000.
		Assert.Equal (new[] { ("Free chest!", 14400.0), ("Don't forget your chest!", 18000.0), ("New chests!", 3600.0) },
			NotificationManager.Scheduled.Select (n => (n.Title, n.Delay.TotalSeconds)));
		Assert.Empty (Engine.Errors);
	}

	[Fact]
	public void ChestNoticeHasAReminder_ASecondCallReplacesBoth ()
	{
		Start ();
		KeplerianNotificationsManager notices = KeplerianNotificationsManager.instance;
		notices.ProgramNotificationFreeChest (600);
		notices.ProgramNotificationVideoChests (60);
		notices.ProgramNotificationFreeChest (1200);
		notices.ProgramNotificationVideoChests (90);
		// The second pair of calls replaces the first, so only three notices remain; the reminder
		// again follows at 1200 + 3600 = 4800 seconds.
		Assert.Equal (new[] { ("Free chest!", 1200.0), ("Don't forget your chest!", 4800.0), ("New chests!", 90.0) },
			NotificationManager.Scheduled.Select (n => (n.Title, n.Delay.TotalSeconds)));
	}

	[Fact]
	public void RecordTheRunAndShareIt ()
	{
		Start ();
		Assert.Contains ("Buttons: [record]", Look ());
		Click ("record");
		Assert.True (Everyplay.IsRecording ());
		Die ();
		Assert.False (Everyplay.IsRecording ());
		Assert.Equal ("1", Everyplay.Metadata ["meters"]);
		Click ("watch");
		Assert.True (Everyplay.SharingModalShown);
		Play ();
		Assert.Contains ("Buttons: [record]", Look ());
		Assert.Empty (Engine.Errors);
	}

	[Fact]
	public void MoreGamesInstallRewardOnceAndRatePrompt ()
	{
		Start ();
		for (int i = 0; i < 20; i++)
			Click ("more-games", 0.1f);
		// Twenty clicks report each game only once.
		Assert.Equal (new[] { "other", "robot" }, GameServer.Interactions.Select (g => g.game).OrderBy (g => g));
		Scene.Hop ("up");
		// Once a run has started, the more-games button is no longer offered.
		Assert.False (Scene.Click ("more-games"));
		PlayerPrefs.SetInt ("GiftEnabled", 0);
		InstallGameWidget install = (InstallGameWidget)Finish.installGameWidget;
		DieUntil (w => w == install);
		Click ("install", 2f);
		Assert.Equal (InstallGameWidget.gameURL, Application.LastOpenedURL);
		int before = Currency;
		Host ("install-game", 1.5f);
		// The reward is checked when the game resumes, so the pause callback is called by hand
		// after the install.
		install.OnApplicationPause (false);
		Assert.Equal (before + 500, Currency);
		Assert.False (install.MayShow ());
		ScoreManager.instance.bestScore = 60;
		Play ();
		Die ();
		Assert.Contains (Finish.rateGameWidget, Shown);
		Assert.DoesNotContain (install, Shown);
		Assert.Equal (GameController.instance.totalPlayTimes, PlayerPrefs.GetInt ("PlaysTotalCount"));
		Click ("rate");
		Assert.Equal (1, PlayerPrefs.GetInt ("RateUs"));
		Assert.False (Finish.rateGameWidget.MayShow ());
		// Reports go to the server's address setting; a host other than this machine is unreachable.
		OnlineManager.instance.serverURL = "http://192.0.2.1/api07/";
		MoreGamesManager.instance.ReportInteraction ("other");
		// A report sent to the unreachable host is not recorded, and it must not raise an engine
		// error.
		Assert.Equal (2, GameServer.Interactions.Count);
		Assert.Empty (Engine.Errors);
	}

	[Fact]
	public void InventoryIsSavedAndLoaded ()
	{
		string path = Path.GetTempFileName ();
		try {
			// Pointing PlayerPrefs at a temporary file lets the second Start load what Save wrote;
			// the finally block points it back and deletes the file, so no other test reads it.
			PlayerPrefs.FilePath = path;
			Start ();
			Click ("equip-glasses");
			Assert.Equal ("hat.0,glasses.1,cape.0", PlayerPrefs.GetString ("items"));
			PlayerPrefs.Save ();
			Start ();
			Assert.Equal (new[] { false, true, false }, GameObject.Find ("DiamondRobotData").GetComponent<DiamondRobotDataManager> ().items.Select (i => i.equipped));
		} finally {
			PlayerPrefs.FilePath = null;
			File.Delete (path);
		}
	}
}
