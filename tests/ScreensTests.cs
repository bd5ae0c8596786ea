/*
 * Checks the screens around a run: quest progress and prizes, the pause button, the finish window
 * and its banners, doubling diamonds with an ad, and skin challenges. Start builds seed 3 with
 * rails and water off and no trees past the first rows, and can jump to a given mission. Die sets
 * the cube ahead with SetHoleState (false) and hops onto it, so the finish comes up. Banners reads
 * the active finish banners by class name without "Banner", and Label reads a banner's last text,
 * which the tests compare with prizes.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ScreensTests
{
	static MissionsManager Missions => MissionsManager.instance;
	static PauseController Pause => PauseController.instance;
	static CrossyController Player => CrossyController.instance;

	/// <summary>The scene with grass rows and no trees past the first rows, the quest at the given mission.</summary>
	static void Start (int mission = -1)
	{
		Scene.Build (3);
		// One flat curve at 0 serves both, so no rail or water rows come.
		TerrainBuilder.instance.railsDificultyOverPlayTime = TerrainBuilder.instance.waterDificultyOverPlayTime = new AnimationCurve (new Keyframe (0, 0));
		TerrainBuilder.instance.treesPercent = 0;
		// A negative mission keeps the current one; otherwise currentMission is set and
		// ResetMission is called.
		if (mission >= 0) {
			Missions.currentMission = mission;
			Missions.ResetMission ();
		}
		Engine.Run (1f);
	}

	static CubeObjectInfo Ahead => TerrainBuilder.instance.cubeList [Player.currentBlockInfo.fileIndexInList + 1].rowCubesList [Player.currentBlockInfo.rowIndexInList];

	/// <summary>A hole opens ahead and the player hops into it; the finish follows.</summary>
	static void Die ()
	{
		Ahead.SetHoleState (false);
		Scene.Hop ("up");
		// Three seconds give the finish screens time to appear.
		Engine.Run (3f);
	}

	/// <summary>
	/// Only active banners count, in list order; for example NewRecordBanner becomes NewRecord.
	/// </summary>
	static string[] Banners => FinishWindow.instance.currentBanners.Where (b => b.gameObject.activeInHierarchy)
		.Select (b => b.GetType ().Name.Replace ("Banner", "")).ToArray ();

	/// <summary>
	/// The banner's last Text holds its value, such as +20.
	/// </summary>
	static string Label<T> () where T : BannerBase => BannersManager.instance.GetBanner (typeof (T)).GetComponentsInChildren<UnityEngine.UI.Text> ().Last ().text;

	[Fact]
	public void QuestProgressCompletionPrizeAndNextQuest ()
	{
		Start ();
		Assert.True (Missions.tutorial);
		Assert.Equal (HistoryQuestType.DISTANCE, Missions.currentMissionData.type);
		Assert.False (Missions.questBehaviour.gameObject.activeSelf);
		// The first mission is a distance quest with a target of 10: nine hops show 9/10, and the
		// tenth activates tachado and ends the tutorial.
		for (int i = 0; i < 9; i++)
			Scene.Hop ("up");
		Assert.Equal ("9/10", Missions.questBehaviour.infoLabel.text.Trim ());
		Assert.False (Missions.questBehaviour.tachado.gameObject.activeSelf);
		Scene.Hop ("up");
		Assert.Equal ("10/10", Missions.questBehaviour.infoLabel.text.Trim ());
		Assert.True (Missions.questBehaviour.tachado.gameObject.activeSelf);
		Assert.False (Missions.tutorial);

		int currency = VirtualCurrency.instance.currency;
		Die ();
		// Completing the quest pays 20 and saves currentMission as 1.
		Assert.Contains ("CompletedHistoryQuest", Banners);
		Assert.Equal ("+20", Label<CompletedHistoryQuestBanner> ());
		Assert.Equal (currency + 20, VirtualCurrency.instance.currency);
		Assert.Equal (1, PlayerPrefs.GetInt ("currentMission"));

		Assert.True (Scene.Click ("play"));
		Engine.Run (2f);
		// Pressing play loads the next mission, JUMP_TRUNKS, with its count at 0.
		Assert.Same (Missions.data.missions [1], Missions.currentMissionData);
		Assert.Equal (HistoryQuestType.JUMP_TRUNKS, Missions.currentMissionData.type);
		Assert.Equal (0, Missions.currentAmount);
		Assert.False (Missions.questBehaviour.tachado.gameObject.activeSelf);
		Assert.Empty (Engine.Errors);
	}

	[Fact]
	public void PauseStopsTheRunAndResumesItOnlyWhilePlaying ()
	{
		Start ();
		// Before the first hop the pause button is hidden and clicking it reports false.
		Assert.False (Pause.button.gameObject.activeSelf);
		Assert.False (Scene.Click ("pause"));
		Scene.Hop ("up");
		Assert.True (Scene.Click ("pause"));
		Assert.Equal (0f, Time.timeScale);
		Assert.True (Pause.panel.activeSelf);
		// Time is stopped, so a hop while paused adds no score.
		Scene.Hop ("up");
		Assert.Equal (1, ScoreManager.instance.currentScore);

		Scene.Click ("resume");
		Engine.Run (0.5f);
		Assert.Equal (1f, Time.timeScale);
		Assert.False (Pause.panel.activeSelf);
		Scene.Hop ("up");
		Assert.Equal (2, ScoreManager.instance.currentScore);

		// The run has ended but the finish has not come yet: the button still shows and does nothing.
		Ahead.SetHoleState (false);
		Scene.Hop ("up");
		// Runs at most 60 frames until the state leaves Playing.
		for (int i = 0; i < 60 && GameController.instance.gState == GameController.GameState.Playing; i++)
			Engine.Frame ();
		Assert.Equal (GameController.GameState.Finished, GameController.instance.gState);
		Assert.True (Pause.button.gameObject.activeSelf);
		// A click after the run has ended leaves timeScale at 1 and onPause false; two seconds
		// later the button hides.
		Scene.Click ("pause");
		Assert.Equal (1f, Time.timeScale);
		Assert.False (Pause.onPause);
		Engine.Run (2f);
		Assert.False (Pause.button.gameObject.activeSelf);
		Assert.Empty (Engine.Errors);
	}

	[Fact]
	public void TheFinishWindowShowsBesideTheFinishPanels ()
	{
		Start ();
		Scene.Hop ("up");
		Die ();
		Assert.True (FinishWindow.instance.window.activeSelf);
		Assert.NotEmpty (FinishController.instance.currentWidgets);
		// With no diamonds taken the banners are NewRecord, then TakeFreeDiamonds, and the record
		// label shows the score of 1.
		Assert.Equal (new[] { "NewRecord", "TakeFreeDiamonds" }, Banners);
		Assert.Equal ("1", Label<NewRecordBanner> ());
		Assert.True (MenuManager.instance.currencyPanel.activeSelf);

		int currency = VirtualCurrency.instance.currency;
		// Taking the free diamonds adds 50 and removes that banner.
		Assert.True (Scene.Click ("take-free-diamonds"));
		Assert.Equal (currency + 50, VirtualCurrency.instance.currency);
		Assert.Equal (new[] { "NewRecord" }, Banners);
		Assert.Empty (Engine.Errors);
	}

	[Fact]
	public void WithAnAdReadyTheRunsDiamondsCanBeDoubledInsteadOfTheVideoChests ()
	{
		Start ();
		// The ad-ready host event lets DuplicateDiamonds appear between NewRecord and
		// TakeFreeDiamonds.
		Scene.HostEvent ("ad ready");
		Scene.Hop ("up");
		DiamondsController.instance.PlaceOn ("diamond", Ahead);
		Scene.Hop ("up");
		Die ();
		Assert.Equal (new[] { "NewRecord", "DuplicateDiamonds", "TakeFreeDiamonds" }, Banners);
		int diamonds = MenuManager.instance.runDiamonds;
		Assert.True (diamonds >= 1);
		Assert.Equal ("+" + diamonds, Label<DuplicateDiamondsBanner> ());

		Scene.Click ("duplicate-diamonds");
		Scene.HostEvent ("ad finished");
		// After the ad finishes, currency must equal twice runDiamonds.
		Assert.Equal (2 * diamonds, VirtualCurrency.instance.currency);
		Assert.DoesNotContain ("DuplicateDiamonds", Banners);

		// Without diamonds in the run the gift banners come back, the video chests among them.
		Scene.Click ("play");
		Engine.Run (2f);
		Scene.Hop ("up");
		Die ();
		// In the second run the score of 1 is below the earlier 2, NewRecord is absent, and the
		// video chest banner appears.
		Assert.Equal (new[] { "TakeFreeDiamonds", "TakeFreeDiamondsVideo" }, Banners);
		Assert.Empty (Engine.Errors);
	}

	[Fact]
	public void ALostSkinChallengeCanBeRepeatedFromItsBanner ()
	{
		Start ();
		// The challenge item is one that is still locked but can be bought; the game's selected
		// skin is set to the market's current choice.
		MarketItemInfo item = MarketController.instance.items.First (i => !i.unlocked && i.canBuy);
		GameController.instance.selectedSkinInfo = MarketController.instance.selectedItem;
		TaskController.instance.currentItemChallengue = item;
		VariablesGenerales.gameType = GameType.SkinChallenge;
		Engine.Run (0.5f);
		Die ();
		Assert.Equal (new[] { "FailedSkinChallengeQuest", "TakeFreeDiamonds" }, Banners);
		// After the loss the market's selection is no longer the challenge item.
		Assert.NotSame (item, MarketController.instance.selectedItem);

		// The banner's click restarts the challenge with the item selected again.
		Assert.True (Scene.Click ("failed-skin-challenge-quest"));
		Engine.Run (2f);
		Assert.Equal (GameController.GameState.WaitingToStart, GameController.instance.gState);
		Assert.False (FinishWindow.instance.window.activeSelf);
		Assert.True (TaskController.instance.inChallengue);
		Assert.Same (item, MarketController.instance.selectedItem);
		Assert.Empty (Engine.Errors);
	}

	[Fact]
	public void TheLastQuestPaysItsPrizeAndStaysLast ()
	{
		// Mission 499 is a DESTROY quest; it pays 1000, and the saved mission stays at 499.
		Start (499);
		Scene.Hop ("up");
		Assert.Equal (HistoryQuestType.DESTROY, Missions.currentMissionData.type);
		// Destroy events are fed directly up to the target while the run is playing.
		for (int i = 0; i < Missions.currentMissionData.target; i++)
			Missions.OnNewObstacleDestroyed ();
		int currency = VirtualCurrency.instance.currency;
		Die ();
		Assert.Equal ("+1000", Label<CompletedHistoryQuestBanner> ());
		Assert.Equal (currency + 1000, VirtualCurrency.instance.currency);
		Assert.Equal (499, PlayerPrefs.GetInt ("currentMission"));
		Assert.Empty (Engine.Errors);
	}

	[Fact]
	public void ProgressCountsOnlyWhilePlayingAndInItsModes ()
	{
		Start (4);
		Assert.Equal (HistoryQuestType.DESTROY, Missions.currentMissionData.type);
		// Before the first hop nothing counts; during play it counts; in QuestChallenge mode and
		// after the run it does not.
		Missions.OnNewObstacleDestroyed ();
		Assert.Equal (0, Missions.currentAmount);
		Scene.Hop ("up");
		Missions.OnNewObstacleDestroyed ();
		Assert.Equal (1, Missions.currentAmount);

		VariablesGenerales.gameType = GameType.QuestChallenge;
		Missions.OnNewObstacleDestroyed ();
		Assert.Equal (1, Missions.currentAmount);

		VariablesGenerales.gameType = GameType.Normal;
		Die ();
		Missions.OnNewObstacleDestroyed ();
		Assert.Equal (1, Missions.currentAmount);
		Assert.Empty (Engine.Errors);
	}

	[Fact]
	public void CoinTargetsAreRoundedUpToFives ()
	{
		Start ();
		// The curve goes from 12 at the first mission to 101 at the hundredth; coin targets round
		// up to multiples of five, 12 to 15 and 101 to 105, while PICK_UP keeps 12.
		AnimationCurve curve = new AnimationCurve (new Keyframe (0, 12), new Keyframe (99, 101));
		var coins = Missions.data.GenerateMissionsOfType (new MissionType { type = HistoryQuestType.GAIN_COINS, curve = curve });
		var items = Missions.data.GenerateMissionsOfType (new MissionType { type = HistoryQuestType.PICK_UP, curve = curve });
		Assert.Equal (15, coins [0].target);
		Assert.Equal (105, coins [99].target);
		Assert.All (coins, m => Assert.Equal (0, m.target % 5));
		Assert.Equal (12, items [0].target);
	}
}
