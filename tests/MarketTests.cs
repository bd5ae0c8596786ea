/*
 * Tests the skin market against a scene built by Scene.Build and driven by Engine time, clicks and
 * host events. They cover how skins unlock from feats such as distance by weather, a worn skin
 * with a blast, diamonds in one run, owned sets and apples, and how an unlock is saved in
 * PlayerPrefs and shown in the unlock window. The helpers either grant a skin and wear it through
 * the market clicks, or run two sessions over one temporary PlayerPrefs file. A last test drives
 * the skin editor from palette to wearing the edited model.
 */
using System.IO;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using Xunit;

public class MarketTests
{
	/// <summary>
	/// The id is used directly as an index into the market's item list, so it must be within that
	/// list's bounds.
	/// </summary>
	static MarketItemInfo Skin (int id) => MarketController.instance.items [id];
	static CrossyController Player => CrossyController.instance;
	static UnlockCharacterController Unlock => UnlockCharacterController.instance;

	static void Start (int seed = 1)
	{
		// Each call rebuilds the scene, so calling Start again inside a test begins a new session;
		// the second of engine time lets the scene settle before the test acts.
		Scene.Build (seed);
		Engine.Run (1f);
	}

	/// <summary>The unlock window is on screen (its open clip holds) with this skin's name.</summary>
	static bool WindowShows (string name) => Unlock.openAnimation.target.IsPlaying ("openUnlock") && Unlock.skinLabel.text == name;

	/// <summary>
	/// A missing key reads as 0, so only a stored 1 counts as saved.
	/// </summary>
	static bool Saved (int id) => PlayerPrefs.GetInt ("skin" + id, 0) == 1;

	static bool LockShown (int id) => MarketTableController.instance.items [id].lockSprite.activeSelf;

	/// <summary>The player got the skin earlier and wears it (market, skin button).</summary>
	static void Wear (int id)
	{
		// The "own" host event grants the skin with no feat. The clicks open the market, pick the
		// skin and close the market again, and the frame lets the choice take effect.
		Scene.HostEvent ("own " + id);
		Scene.Click ("market");
		Scene.Click ("skin-" + id);
		Scene.Click ("market");
		Engine.Frame ();
	}

	/// <summary>A session, saved, then the next one reading the saved data.</summary>
	static void NextSession (System.Action first, System.Action next)
	{
		// A fresh temporary file keeps each test's saved keys apart, and both Start calls read and
		// write that same file.
		string file = Path.GetTempFileName ();
		try {
			PlayerPrefs.FilePath = file;
			Start ();
			first ();
			// Writing the first session out before the rebuild is what gives the second Start
			// saved data to load.
			PlayerPrefs.Save ();
			Start ();
			next ();
		} finally {
			// This runs even when an assertion in either session throws, so later tests fall back
			// to the default store and no file is left behind.
			PlayerPrefs.FilePath = null;
			File.Delete (file);
		}
	}

	static void Weather (WeatherController.weatherTypes w) => WeatherController.instance.weatherType = w;

	[Fact]
	public void DistanceFeatUnlocksItsSkinShowsTheWindowAndSaves ()
	{
		Start ();
		// The first hop starts the run, and the day weather is set only after it, before the
		// distance is moved to just under the feat.
		Scene.Hop ("up");
		Weather (WeatherController.weatherTypes.day);
		// As after 119 rows.
		Player.forwardDistance = Player.maxForwardDistance = 119;
		Scene.Hop ("up");

		// 119 plus one hop gives 120, the distance at which the day feat gives skin 29.
		Assert.Equal (120, Player.forwardDistance);
		Assert.True (Skin (29).unlocked);
		Assert.True (Saved (29));
		Assert.False (LockShown (29));
		Assert.True (WindowShows ("Day Runner"));
		// The preview in the window hangs under skinParent, and its child 1 is drawn with the
		// market's colour shader.
		Transform preview = Unlock.instantiatedSkin.transform;
		Assert.Same (Unlock.skinParent, preview.parent);
		Assert.Same (MarketController.instance.colorShader, preview.GetChild (1).GetComponent<Renderer> ().material.shader);

		// After three seconds the open clip has stopped, and the night skin 27 has stayed locked
		// throughout the day run.
		Engine.Run (3f);
		Assert.False (Unlock.openAnimation.target.IsPlaying ("openUnlock"));
		Assert.False (Skin (27).unlocked);
		Assert.Empty (Engine.Errors);
	}

	[Fact]
	public void DistanceSkinByNightIsAnother ()
	{
		Start ();
		Weather (WeatherController.weatherTypes.night);
		// By night, 119 gives nothing; 120 gives skin 27 rather than 29; and skin 74 needs 200,
		// its window then naming Sonic.
		Unlock.CheckDistanceUnlocks (119);
		Assert.False (Skin (27).unlocked);

		Unlock.CheckDistanceUnlocks (120);
		Assert.True (Skin (27).unlocked);
		Assert.False (Skin (29).unlocked);
		Assert.False (Skin (74).unlocked);

		Unlock.CheckDistanceUnlocks (200);
		Assert.True (Skin (74).unlocked);
		Assert.True (WindowShows ("Sonic"));
	}

	[Fact]
	public void FeatUnlocksOnceAndNotAgainInTheNextSession ()
	{
		NextSession (() => {
			// Signing in first lets the unlock report its progress, which is checked below as four
			// achievements of one step each.
			Social.localUser.WillSignIn = true;
			Social.localUser.Authenticate (null);
			Weather (WeatherController.weatherTypes.day);
			Unlock.CheckDistanceUnlocks (120);
			// Three and a half seconds let the window close, so the 121 check shows that the same
			// feat does not open it again.
			Engine.Run (3.5f);
			Unlock.CheckDistanceUnlocks (121);
			Assert.False (Unlock.openAnimation.target.IsPlaying ("openUnlock"));
			Assert.Equal (4, PlayGamesPlatform.Instance.AchievementSteps.Count);
			Assert.All (PlayGamesPlatform.Instance.AchievementSteps.Values, steps => Assert.Equal (1, steps));
		}, () => {
			// In the second session the unlock comes back from the saved file with its lock
			// hidden, and reaching 120 again opens no window.
			Assert.True (Skin (29).unlocked);
			Assert.False (LockShown (29));
			Weather (WeatherController.weatherTypes.day);
			Unlock.CheckDistanceUnlocks (120);
			Assert.False (Unlock.openAnimation.target.IsPlaying ("openUnlock"));
		});
	}

	[Fact]
	public void KeplerComesAfterItsThreeSkinsAtTheNextRestart ()
	{
		Start ();
		Scene.HostEvent ("own 58");
		Scene.HostEvent ("own 59");
		// InitScene is the restart that checks the set: with two of the three skins nothing
		// unlocks, and owning the third still waits for the next restart.
		GameController.instance.InitScene ();
		Assert.False (Skin (61).unlocked);

		Scene.HostEvent ("own 60");
		Assert.False (Skin (61).unlocked);
		GameController.instance.InitScene ();
		Assert.True (Skin (61).unlocked);
		Assert.True (Saved (61));
		Assert.True (WindowShows ("Kepler"));
	}

	[Theory]
	[InlineData (33, 28)]
	[InlineData (4, 32)]
	public void CubeFeatsNeedTheirSkinWornByDay (int worn, int won)
	{
		Start ();
		// Hulk: a creeper blast under the player; stark: a meteor on the player's cube.
		System.Action<CubeObjectInfo> blast = worn == 33 ? c => c.OnCreeperExploded () : c => c.OnMeteoritoExploded ();
		foreach (var (wear, weather, unlocks) in new[] { (false, WeatherController.weatherTypes.day, false),
			(true, WeatherController.weatherTypes.night, false), (true, WeatherController.weatherTypes.day, true) }) {
			if (wear)
				Wear (worn);
			Scene.Hop ("up");
			Weather (weather);
			blast (Player.currentBlockInfo);
			Engine.Run (1f);
			Assert.Equal (unlocks, Skin (won).unlocked);
			Assert.Equal (CrossyController.CrossyControllerState.Dead, Player.mState);
			FinishWindow.instance.OnClickBackToMenu ();
		}
		Assert.Empty (Engine.Errors);
	}

	[Fact]
	public void TwentyDiamondsWithTheCloakInOneRun ()
	{
		Start ();
		Scene.Hop ("up");
		// The market is pressed from the menu, which the run hides.
		Wear (23);
		// The market was pressed during the run, so the cloak is not selected, and the 20 diamonds
		// below are taken without it.
		Assert.NotSame (Skin (23), MarketController.instance.selectedItem);
		for (int i = 0; i < 20; i++)
			GameController.instance.OnTakenDiamonds ();
		Assert.False (Skin (30).unlocked);
		FinishWindow.instance.OnClickBackToMenu ();
		// The second run's 10 diamonds are lost with the run, and InitScene starts a new count, so
		// 19 more are still one short.
		Wear (23);
		Scene.Hop ("up");
		for (int i = 0; i < 10; i++)
			GameController.instance.OnTakenDiamonds ();
		GameController.instance.OnLost ();
		GameController.instance.InitScene ();
		Scene.Hop ("up");
		for (int i = 0; i < 19; i++)
			GameController.instance.OnTakenDiamonds ();
		Assert.False (Skin (30).unlocked);

		GameController.instance.OnTakenDiamonds ();
		Assert.True (Skin (30).unlocked);
		Assert.True (WindowShows ("Diamond King"));
	}

	[Fact]
	public void ShinigamiApplesGiveTheirSkin ()
	{
		Start ();
		Scene.Hop ("up");
		ShinigamiController shinigami = ShinigamiController.instance;
		GameObject tree = PoolManager.Spawn ("obstacle").gameObject;
		Player.forwardDistance = 100;
		// At distance 100 even 20 trees bring no apple. From 101 the loop stops as soon as the
		// shinigami leaves its waiting state.
		for (int i = 0; i < 20; i++)
			shinigami.OnAvailableTree (tree);
		Engine.Run (0.5f);
		Assert.False (shinigami.appleObject.activeSelf);

		Player.forwardDistance = 101;
		for (int i = 0; i < 20 && shinigami.state == ShinigamiController.states.waitingToAppear; i++)
			shinigami.OnAvailableTree (tree);
		Engine.Run (0.5f);
		Assert.True (shinigami.appleObject.activeSelf);
		Assert.Equal ("Ñam ñam...", UnlockHelperManager.instance.messageLabel.text);

		// The player steps beside the tree, onto an apple.
		tree.transform.position = Player.transform.position + Vector3.right;
		Engine.Run (0.2f);
		// Within 0.2 seconds the apple gives skin 104, its window opens and the helper's speech
		// bubble is hidden.
		Assert.True (Skin (104).unlocked);
		Assert.True (WindowShows ("Shinigami"));
		Assert.False (UnlockHelperManager.instance.bubble.activeSelf);
		Assert.Empty (Engine.Errors);
	}

	[Fact]
	public void SkinEditorPaletteLastColoursDragSizeAndWear ()
	{
		Start ();
		Scene.Click ("editor");
		Scene.Click ("palette");
		Scene.Click ("pick-red");
		Assert.Equal (Color.red, MyColorPicker.instance.curColor);
		Scene.Click ("paint");
		Scene.Click ("pick-blue");
		Scene.Click ("paint");
		SkinEditor editor = SkinEditor.instance;
		// The last colours list has the newest first, so blue leads red, and the second slot
		// brings red back to the picker.
		Assert.Equal (new[] { Color.blue, Color.red }, editor.lastColors.Take (2).Select (l => l.c));
		Assert.Equal (Color.blue, editor.editedModel.GetChild (1).GetComponent<Renderer> ().material.color);
		Scene.Click ("last-colour-2");
		Assert.Equal (Color.red, MyColorPicker.instance.curColor);
		// Using the editor does not start a run.
		Assert.Equal (GameController.GameState.WaitingToStart, GameController.instance.gState);

		Scene.HostEvent ("drag 60");
		// A drag of 60 leaves the model's yaw at 330 degrees. It is rounded because the Euler
		// angle is a float.
		Assert.Equal (330, Mathf.RoundToInt (editor.editedModel.localEulerAngles.y));
		Scene.Click ("taller");
		Scene.Click ("narrower");
		Scene.Click ("wear");
		Scene.Click ("editor");
		Engine.Frame ();
		Assert.Equal (SpritesType.Edited, MarketController.instance.selectedType);
		Transform character = Player.currentCharacter.transform;
		// One click of each size button moves its axes by 0.1 from 1. Taller changes y only, and
		// narrower changes x and z.
		Assert.Equal (new Vector3 (0.9f, 1.1f, 0.9f), character.localScale);
		Assert.Equal (Color.blue, character.GetChild (1).GetComponent<Renderer> ().material.color);
		Scene.Click ("editor");
		Scene.Click ("taller");
		Scene.Click ("wear");
		// Size steps add up across openings of the editor: the second taller click takes y from
		// 1.1 to 1.2.
		Assert.Equal (1.2f, Player.currentCharacter.transform.localScale.y, 3);
		Scene.Click ("editor");

		Scene.Click ("market");
		Scene.Click ("editor");
		Scene.Click ("editor");
		Scene.Hop ("up");
		// After the market and editor clicks, a hop still leaves the game waiting to start.
		Assert.Equal (GameController.GameState.WaitingToStart, GameController.instance.gState);
		Scene.Click ("section-secret");
		// The secret section shows exactly the items of the secret skin type, and picking a normal
		// skin sets the selected type back to Normal.
		Assert.All (MarketTableController.instance.items, i => Assert.Equal (i.currentInfo.skinType == MarketController.skinTypes.secret, i.gameObject.activeSelf));
		Scene.Click ("section-normal");
		Scene.Click ("skin-0");
		Assert.Equal (SpritesType.Normal, MarketController.instance.selectedType);
		Assert.Empty (Engine.Errors);
	}
}
