// The screens part of the scene: the finish window and its banners, the menus and currency panel,
// the quests and their bar, the pause, the tutorial hand and the analytics.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scene
{
	/// <summary>
	/// Builds the screen objects and fills the fields their components read. Containers are
	/// switched off after their children exist, so named buttons inside them fail their visibility
	/// check until the container shows. The look printer at the end reports whichever parts are
	/// active.
	/// </summary>
	static void BuildScreens ()
	{
		Make ("GoogleAnalytics").AddComponent<GoogleAnalyticsV4> ();
		Make ("GAController").AddComponent<GAController> ();
		Transform ui = Make ("Screens").transform;

		FinishWindow finish = Make ("FinishWindow", ui).AddComponent<FinishWindow> ();
		finish.window = Make ("window", finish.transform);
		finish.finishOpacity = Make ("finishOpacity", finish.window.transform);
		finish.skinChallengeButton = Make ("skinChallengeButton", finish.window.transform);
		finish.skinChallengeButton.AddComponent<Button> ();
		finish.bannersLayout = Make ("banners", finish.window.transform).AddComponent<VerticalLayoutGroup> ();
		// Hidden before the menu button is made inside it.
		finish.window.SetActive (false);
		ScreensButton ("menu", finish.window.transform, finish.OnClickBackToMenu);

		BannersManager banners = Make ("BannersManager", ui).AddComponent<BannersManager> ();
		banners.banners = new List<BannerBase> ();
		// Maps each banner given a click handler to its button name, for the look printer.
		Dictionary<BannerBase, string> bannerButtons = new Dictionary<BannerBase, string> ();
		NewRecordBanner record = ScreensBanner<NewRecordBanner> (banners, "New record!", bannerButtons);
		record.scoreLabel = ScreensText ("score", record.transform);
		CompletedHistoryQuestBanner completed = ScreensBanner<CompletedHistoryQuestBanner> (banners, "Quest completed!", bannerButtons);
		completed.prizeLabel = ScreensText ("prize", completed.transform);
		// Button name: DuplicateDiamondsBanner loses "Banner", then each later capital gets a
		// dash, giving "duplicate-diamonds".
		DuplicateDiamondsBanner duplicate = ScreensBanner<DuplicateDiamondsBanner> (banners, "Double the run's diamonds", bannerButtons, b => b.OnClickWatch ());
		duplicate.diamondsLabel = ScreensText ("diamonds", duplicate.transform);
		TakeFreeDiamondsBanner free = ScreensBanner<TakeFreeDiamondsBanner> (banners, "Free chest", bannerButtons, b => b.OnClickTake ());
		free.rewardLabel = ScreensText ("reward", free.transform);
		TakeFreeDiamondsVideoBanner video = ScreensBanner<TakeFreeDiamondsVideoBanner> (banners, "Video chests", bannerButtons, b => b.OnClickWatch ());
		video.chestsLabel = ScreensText ("chests", video.transform);
		FailedSkinChallengeQuestBanner failed = ScreensBanner<FailedSkinChallengeQuestBanner> (banners, "Skin challenge failed", bannerButtons, b => b.ClickResetyQuest ());
		// This button exists only because a click handler was passed above.
		failed.repeatButton = failed.button.GetComponent<Button> ();
		SkinOfferChallengeBanner offer = ScreensBanner<SkinOfferChallengeBanner> (banners, "Try this skin again", bannerButtons, b => b.OnClickWatch ());
		offer.skinLabel = ScreensText ("skin", offer.transform);
		CompletedSkinChallengeQuestBanner won = ScreensBanner<CompletedSkinChallengeQuestBanner> (banners, "Skin won!", bannerButtons);
		won.skinLabel = ScreensText ("skin", won.transform);
		ScreensBanner<FailedSecretQuestBanner> (banners, "Secret quest failed", bannerButtons);
		ScreensBanner<DrawOnlineChallengeBanner> (banners, "Draw", bannerButtons);
		WinOnlineChallengeBanner win = ScreensBanner<WinOnlineChallengeBanner> (banners, "You win!", bannerButtons);
		win.scoreLabel = ScreensText ("score", win.transform);
		LostOnlineChallengeBanner lost = ScreensBanner<LostOnlineChallengeBanner> (banners, "You lose", bannerButtons);
		lost.scoreLabel = ScreensText ("score", lost.transform);
		lost.opponentLabel = ScreensText ("opponent", lost.transform);

		MenuManager menus = Make ("MenuManager", ui).AddComponent<MenuManager> ();
		// The main menu is element 0, which the more-games press relies on.
		menus.menus = new List<GameObject> { Make ("mainMenu", ui) };
		menus.currencyPanel = Make ("currencyPanel", ui);
		menus.currencyLabel = ScreensText ("currency", menus.currencyPanel.transform);
		menus.currencyPanel.SetActive (false);
		// Registered directly, not through ScreensButton, so this entry gets no visibility check
		// here.
		Buttons ["more-games"] = () => MarketPress (menus.menus [0], menus.OnClickMoreGames);

		GameObject questBar = Make ("questBar", ui);
		RectTransform questTop = questBar.AddComponent<RectTransform> ();
		HistoryCurrentQuestBehaviour quest = questBar.AddComponent<HistoryCurrentQuestBehaviour> ();
		quest.topUI = questTop;
		quest.icon = Make ("icon", quest.transform).AddComponent<Image> ();
		quest.prizeText = ScreensText ("prize", quest.transform);
		// Starts hidden; the look printer adds the prize only while it is active.
		quest.prizeText.gameObject.SetActive (false);
		quest.infoLabel = ScreensText ("info", quest.transform);
		quest.description = ScreensText ("description", quest.transform);
		quest.questProgressBar = Make ("progress", quest.transform).AddComponent<Slider> ();
		quest.tachado = Make ("tachado", quest.transform).AddComponent<Image> ();
		quest.tachado.rectTransform.sizeDelta = new Vector2 (400, 0);
		quest.gameObject.SetActive (false);

		MissionsHolder holder = ScriptableObject.CreateInstance<MissionsHolder> ();
		holder.missionTypes = new List<MissionType> {
			ScreensMissionType (HistoryQuestType.DISTANCE, "Go forward", 10, 600),
			ScreensMissionType (HistoryQuestType.JUMP_TRUNKS, "Jump onto *", 3, 80),
			ScreensMissionType (HistoryQuestType.PICK_UP, "Pick up *", 3, 60),
			ScreensMissionType (HistoryQuestType.CREEPER, "Defeat creepers", 1, 40),
			ScreensMissionType (HistoryQuestType.DESTROY, "Destroy obstacles", 2, 60)
		};
		// Prizes run from 20 at key 0 to 1000 at key 499; flat default tangents give 510 at 249.5.
		holder.prizeCurve = new AnimationCurve (new Keyframe (0, 20), new Keyframe (499, 1000));
		// Called after missionTypes and prizeCurve are both assigned.
		holder.GenerateMissions ();
		RunPool ("skinBoughtFlakes").AddComponent<ParticleSystem> ();
		MissionsManager missions = Make ("MissionsManager", ui).AddComponent<MissionsManager> ();
		missions.data = holder;
		missions.questBehaviour = quest;
		// Each sprite covers its whole 64 by 64 texture, with the pivot at the bottom-left corner.
		missions.diamond_reward = Sprite.Create (new Texture2D (64, 64) { name = "diamond" }, new Rect (0, 0, 64, 64), Vector2.zero);
		missions.skin_reward = Sprite.Create (new Texture2D (64, 64) { name = "skin" }, new Rect (0, 0, 64, 64), Vector2.zero);

		PauseController pause = Make ("PauseController", ui).AddComponent<PauseController> ();
		// Pause and resume both call OnPauseButton; the pause button starts hidden, which fails
		// the check its named press makes.
		pause.button = ScreensButton ("pause", ui, pause.OnPauseButton);
		pause.button.gameObject.SetActive (false);
		pause.panel = Make ("pausePanel", ui);
		pause.background = Make ("background", pause.panel.transform).AddComponent<Image> ();
		ScreensButton ("resume", pause.panel.transform, pause.OnPauseButton);
		pause.panel.SetActive (false);

		TutorialHand hand = Make ("TutorialHand", ui).AddComponent<TutorialHand> ();
		hand.hand = Make ("hand", hand.transform);
		hand.handAnimation = hand.hand.AddComponent<Animation> ();
		hand.hand.SetActive (false);

		AddLook (o => {
			if (finish.window.activeInHierarchy) {
				o.WriteLine ("Finish window" + (finish.skinChallengeButton.GetComponent<Button> ().interactable ? " (skin challenge ready)" : "") + " [menu]");
				// Hidden banners still in currentBanners are skipped; for the rest, the text of
				// every active Text under the banner is joined with spaces.
				foreach (BannerBase b in finish.currentBanners) {
					if (!b.gameObject.activeInHierarchy)
						continue;
					List<string> texts = new List<string> ();
					foreach (Text t in b.GetComponentsInChildren<Text> ())
						texts.Add (t.text);
					string button;
					// TryGetValue comes first, so a banner without a click never has its null
					// button read; the name shows only while that button is active.
					o.WriteLine ("  " + string.Join (" ", texts) + (bannerButtons.TryGetValue (b, out button) && b.button.activeInHierarchy ? " [" + button + "]" : ""));
				}
			}
			if (menus.currencyPanel.activeInHierarchy)
				o.WriteLine ("Currency panel: " + menus.currencyLabel.text);
			// DONE is added while the tachado image is active.
			if (quest.gameObject.activeInHierarchy)
				o.WriteLine ("Quest: " + quest.description.text + " " + quest.infoLabel.text.Trim ()
					+ (quest.prizeText.gameObject.activeSelf ? " prize " + quest.prizeText.text : "") + (quest.tachado.gameObject.activeSelf ? " DONE" : ""));
			// The open panel wins over the pause button, so at most one of these lines is written.
			if (pause.panel.activeInHierarchy)
				o.WriteLine ("PAUSED [resume]");
			else if (pause.button.gameObject.activeInHierarchy)
				o.WriteLine ("[pause]");
		});
	}

	/// <summary>A banner as the scene holds it: inactive under the manager, with its title and its button.</summary>
	static T ScreensBanner<T> (BannersManager manager, string title, Dictionary<BannerBase, string> buttons, Action<T> click = null) where T : BannerBase
	{
		// Named after the type, for example NewRecordBanner, and placed under the manager.
		GameObject go = Make (typeof (T).Name, manager.transform);
		// The RectTransform goes on before the banner component and sizes each banner 600 by 150.
		go.AddComponent<RectTransform> ().sizeDelta = new Vector2 (600, 150);
		T banner = go.AddComponent<T> ();
		ScreensText ("title", go.transform).text = title;
		// Without a click the banner gets no button and no entry in buttons.
		if (click != null) {
			string name = "";
			// Lower-cases every letter and dashes each capital after the first:
			// FailedSkinChallengeQuest gives "failed-skin-challenge-quest".
			foreach (char c in typeof (T).Name.Replace ("Banner", ""))
				name += char.IsUpper (c) && name != "" ? "-" + char.ToLower (c) : char.ToLower (c).ToString ();
			// The listener hands the banner itself to click, so each lambda above calls that
			// banner's own handler.
			banner.button = ScreensButton (name, go.transform, () => click (banner)).gameObject;
			buttons [banner] = name;
		}
		// Starts inactive, which ShouldShow reads as not on screen; GetBanner matches exact types,
		// and each type here is made once.
		go.SetActive (false);
		manager.banners.Add (banner);
		return banner;
	}

	static Text ScreensText (string name, Transform parent)
	{
		return Make (name, parent).AddComponent<Text> ();
	}

	/// <summary>A button wired to its handler; the named click presses it only while it shows.</summary>
	static Button ScreensButton (string name, Transform parent, UnityEngine.Events.UnityAction handler)
	{
		Button b = Make (name, parent).AddComponent<Button> ();
		b.onClick.AddListener (handler);
		// A named press invokes onClick only when Shown returns true for the button being active
		// in the hierarchy and interactable.
		Buttons [name] = () => {
			if (Shown (b.gameObject.activeInHierarchy && b.interactable))
				b.onClick.Invoke ();
		};
		return b;
	}

	static MissionType ScreensMissionType (HistoryQuestType type, string description, float first, float last)
	{
		// Key 0 holds first and key 99 holds last; with flat default tangents, JUMP_TRUNKS (3 to
		// 80) reads 41.5 at 49.5.
		return new MissionType { type = type, descriptionKey = description, curve = new AnimationCurve (new Keyframe (0, first), new Keyframe (99, last)) };
	}
}
