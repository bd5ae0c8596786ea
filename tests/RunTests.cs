/*
 * Drives whole runs of the game as xUnit facts. Each test rebuilds the scene with Start, then
 * sends hops and clicks through Scene and moves time on with Engine.Run or Engine.Frame. It then
 * checks the shared singletons for terrain, player, score, currency and finish screens. The
 * helpers read static instances, so nothing may be called before Start rebuilds the scene.
 * Difficulty curves can be pinned flat so rail or water rows come on demand, and most tests end by
 * requiring that Engine.Errors stayed empty.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using Xunit;

public class RunTests
{
	static TerrainBuilder Terrain => TerrainBuilder.instance;
	static CrossyController Player => CrossyController.instance;

	/// <summary>The scene; rows may be forced to one kind and the base made short so new rows come soon.</summary>
	static void Start (int seed = 1, float rails = -1, float water = -1, int baseRows = 0)
	{
		Scene.Build (seed);
		// A curve with one key is flat, so the given value holds at every play time; a negative
		// argument keeps the scene's own curve.
		if (rails >= 0)
			Terrain.railsDificultyOverPlayTime = new AnimationCurve (new Keyframe (0, rails));
		if (water >= 0)
			Terrain.waterDificultyOverPlayTime = new AnimationCurve (new Keyframe (0, water));
		// Zero keeps the scene's maxFiles; a smaller count shortens the grass base, so rows of the
		// pinned kind are built after a few hops.
		if (baseRows > 0)
			Terrain.maxFiles = baseRows;
		// One second of frames lets the scene settle before the test acts.
		Engine.Run (1f);
	}

	static GameController.GameState State => GameController.instance.gState;

	/// <summary>
	/// The cube one row ahead in the player's column: fileIndexInList picks the row in cubeList and
	/// rowIndexInList picks the cube within it; a next row must exist.
	/// </summary>
	static CubeObjectInfo Ahead => Terrain.cubeList [Player.currentBlockInfo.fileIndexInList + 1].rowCubesList [Player.currentBlockInfo.rowIndexInList];

	/// <summary>The camera moves on, as it does after the player, until the row at z is built.</summary>
	static void BuildRowsTo (int z)
	{
		// The cap of 100 rounds of 0.3 seconds stops the loop even if lastFarZ never passes z.
		for (int i = 0; i < 100 && Terrain.lastFarZ <= z; i++) {
			CameraController.instance.UpdateCameraPosition ();
			Engine.Run (0.3f);
		}
	}

	internal static bool RunUntil (System.Func<bool> done, float seconds)
	{
		// done is checked before every frame, at 60 frames per requested second, so 10 seconds
		// allows at most 600 frames; the last call reports whether the condition holds at the end.
		for (int i = 0; i < seconds * 60 && !done (); i++)
			Engine.Frame ();
		return done ();
	}

	static T[] Pooled<T> ()
	{
		return PoolManager.instance.GetComponentsInChildren<T> ();
	}

	/// <summary>
	/// Last throws if no event named Lost was recorded, so this may only be read after a death.
	/// </summary>
	static string DieType => (string)Analytics.Recorded.Last (r => r.name == "Lost").data ["dieType"];

	static TrunkPartBehaviour PartOver (CubeObjectInfo cube, float within)
	{
		// The first pooled trunk part within the given x distance of the cube and within half a
		// unit of its z, or null if there is none.
		return Pooled<TrunkPartBehaviour> ().FirstOrDefault (p => Mathf.Abs (p.transform.position.x - cube.transform.position.x) <= within
			&& Mathf.Abs (p.transform.position.z - cube.transform.position.z) < 0.5f);
	}

	[Fact]
	public void StartARun ()
	{
		Start ();
		Assert.Equal (GameController.GameState.WaitingToStart, State);
		Assert.Equal (Terrain.maxFiles, Terrain.cubeList.Count);
		Assert.All (Terrain.cubeList, r => Assert.Equal (TerrainBuilder.cubeTypes.grass, r.rowType));
		// Packing column and z into one Vector2 checks both at once: column 4 of the row at z 5.
		Assert.Equal (new Vector2 (4, 5), new Vector2 (Player.currentBlockInfo.rowIndexInList, Player.currentBlockInfo.z));
		Assert.Equal (TerrainsManager.instance.terrainsMeshes [0].clima, TerrainsManager.instance.currentClima);
		Assert.Equal (TerrainsManager.instance.terrainsMeshes [1].clima, TerrainsManager.instance.nextClima);
		Assert.Equal (TerrainsManager.instance.terrainsMeshes [0].cameraColor, Camera.main.backgroundColor);
		// The side light is on exactly when the weather is day.
		Assert.Equal (WeatherController.instance.weatherType == WeatherController.weatherTypes.day, WeatherController.instance.sideLight.enabled);

		Scene.Hop ("up");
		Assert.Equal (GameController.GameState.Playing, State);
		// One hop up takes z from 5 to 6 and turns WaitingToStart into Playing.
		Assert.Equal (6, Player.currentBlockInfo.z);
		Assert.Empty (Engine.Errors);
	}

	[Fact]
	public void HopAndScore ()
	{
		Start ();
		float cameraZ = Camera.main.transform.position.z;
		for (int i = 0; i < 4; i++)
			Scene.Hop ("up");
		Engine.Run (1f);

		Assert.Equal (4, ScoreManager.instance.currentScore);
		Assert.Equal ("4", ScoreManager.instance.scoreLabel.text);
		// Four hops carry the camera forward by more than three units.
		Assert.True (Camera.main.transform.position.z > cameraZ + 3);
		Assert.Equal (Terrain.maxFiles, Terrain.cubeList.Count);
		// After four hops the oldest kept row is at z 3 while the count stays at maxFiles; after
		// five hops, as in RowsRecycleKeepingMaxFilesRows, it is at z 4.
		Assert.Equal (3, Terrain.cubeList [0].rowCubesList [0].z);
		Assert.Empty (Engine.Errors);
	}

	[Fact]
	public void WagonsDriveOnRailRows ()
	{
		// Rails pinned at 1 and water at 0 with an 8-row base, so the rows built once the player
		// moves on are rails.
		Start (rails: 1, water: 0, baseRows: 8);
		Scene.Hop ("up");
		Scene.Hop ("up");
		Engine.Run (1f);

		RowCubeInfo rail = Terrain.cubeList.Last ();
		Assert.Equal (TerrainBuilder.cubeTypes.rail, rail.rowType);
		Assert.NotNull (rail.vc);
		// The wagon on this row is found by rounding its z to the row's z.
		WagonBehaviour wagon = Pooled<WagonBehaviour> ().First (w => Mathf.RoundToInt (w.transform.position.z) == rail.rowCubesList [0].z);
		float x = wagon.transform.position.x;
		Engine.Run (0.5f);
		// The sign of the wagon's x change over half a second must match the row's direction.
		Assert.Equal (rail.direction, System.Math.Sign (wagon.transform.position.x - x));
		Assert.Empty (Engine.Errors);
	}

	[Fact]
	public void AWagonEndsTheRunAndTheFinishShows ()
	{
		Start (rails: 1, water: 0, baseRows: 8);
		Scene.Hop ("up");
		Scene.Hop ("up");
		Scene.Hop ("up");
		// Three hops from z 5 reach z 8, the first row past the base of z 0 to 7.
		Assert.Equal (TerrainBuilder.cubeTypes.rail, Player.currentBlockInfo.cubeType);
		// Waits up to 10 seconds for a wagon to reach the player, who stands still on the rails.
		Assert.True (RunUntil (() => State == GameController.GameState.Finished, 10));

		Assert.Equal ("Vehicle", DieType);
		Assert.Equal (CrossyController.CrossyControllerState.Dead, Player.mState);
		Assert.True (ScoreManager.instance.bestScore > 0);
		// The best score saved in PlayerPrefs equals this run's score.
		Assert.Equal (ScoreManager.instance.currentScore, PlayerPrefs.GetInt ("bestScore"));
		Engine.Run (3f);
		Assert.NotEmpty (FinishController.instance.currentWidgets);
		Assert.NotEmpty (FinishWindow.instance.currentBanners);
		Assert.Empty (Engine.Errors);
	}

	[Fact]
	public void RestartFromTheFinish ()
	{
		Start ();
		Scene.Hop ("up");
		Scene.Hop ("up");
		// The cube ahead is set by SetHoleState (false), so the third hop ends the run.
		Ahead.SetHoleState (false);
		Scene.Hop ("up");
		Engine.Run (3f);
		Assert.Equal (GameController.GameState.Finished, State);

		Assert.True (Scene.Click ("play"));
		Engine.Run (2f);
		Assert.Equal (GameController.GameState.WaitingToStart, State);
		Assert.Empty (FinishWindow.instance.currentBanners);
		Assert.Equal (0, ScoreManager.instance.currentScore);
		// A restart puts the player back at z 5, the rows back from z 0 and the score at 0.
		Assert.Equal (5, Player.currentBlockInfo.z);
		Assert.Equal (0, Terrain.cubeList [0].rowCubesList [0].z);
		Scene.Hop ("up");
		Assert.Equal (GameController.GameState.Playing, State);
		Assert.Equal (1, ScoreManager.instance.currentScore);
		Assert.Empty (Engine.Errors);
	}

	[Fact]
	public void DiamondsAndCagesAddToTheSavedCurrency ()
	{
		Start ();
		Scene.Hop ("up");
		// The pickup goes on the cube that the next hop lands on.
		DiamondsController.instance.PlaceOn ("diamond", Ahead);
		Scene.Hop ("up");
		Assert.Equal (1, VirtualCurrency.instance.currency);
		DiamondsController.instance.PlaceOn ("diamondCage", Ahead);
		Scene.Hop ("up");

		// One diamond plus diamondCageValue for the cage; the same total is saved and counted by
		// the task controller.
		Assert.Equal (1 + GameController.instance.diamondCageValue, VirtualCurrency.instance.currency);
		Assert.Equal (VirtualCurrency.instance.currency, PlayerPrefs.GetInt ("currency"));
		Assert.Equal (VirtualCurrency.instance.currency, TaskController.instance.takenDiamonds);
		Assert.Empty (Engine.Errors);
	}

	[Fact]
	public void TreesBlockAndScoreRisesOnlyAtANewFarthestRow ()
	{
		Start ();
		Scene.Hop ("up");
		// The first hop to z 6 scores 1; going down to 4 and back up to 6 adds nothing, and only z
		// 7, a new farthest row, adds the second point.
		Scene.Hop ("down");
		Scene.Hop ("down");
		Scene.Hop ("up");
		Scene.Hop ("up");
		Assert.Equal (1, ScoreManager.instance.currentScore);
		Scene.Hop ("up");
		Assert.Equal (2, ScoreManager.instance.currentScore);

		// The first three rows of a run are all trees.
		for (int i = 0; i < 5; i++)
			Scene.Hop ("down");
		// Five downs from z 7 stop at z 3, because the fifth is blocked by the tree row at z 2.
		Assert.Equal (3, Player.currentBlockInfo.z);
		Assert.True (Terrain.cubeList [Player.currentBlockInfo.fileIndexInList - 1].rowCubesList.All (c => c.hasObstacle));
		Assert.Equal (2, ScoreManager.instance.currentScore);

		// The edge of the board blocks as well.
		for (int i = 0; i < 6; i++)
			Scene.Hop ("left");
		// Four lefts reach column 0 and the last two are blocked, leaving the state None.
		Assert.Equal (0, Player.currentBlockInfo.rowIndexInList);
		Assert.Equal (CrossyController.CrossyControllerState.None, Player.mState);
		Assert.Empty (Engine.Errors);
	}

	[Fact]
	public void RowsRecycleKeepingMaxFilesRows ()
	{
		Start ();
		for (int i = 0; i < 5; i++)
			Scene.Hop ("up");
		Engine.Run (1f);

		Assert.Equal (Terrain.maxFiles, Terrain.cubeList.Count);
		int first = Terrain.cubeList [0].rowCubesList [0].z;
		// Five hops from z 5 leave the oldest row at z 4.
		Assert.Equal (4, first);
		for (int f = 0; f < Terrain.maxFiles; f++)
			Assert.All (Terrain.cubeList [f].rowCubesList, c => {
				// Every cube holds its row's list index and z values that run on one per row.
				Assert.Equal (f, c.fileIndexInList);
				Assert.Equal (first + f, c.z);
			});
		// The pool holds exactly maxFiles times maxRowLength cubes, one for each slot in the rows.
		Assert.Equal (Terrain.maxFiles * Terrain.maxRowLength, Pooled<CubeObjectInfo> ().Length);
		Assert.Equal (Player.currentBlockInfo, Terrain.cubeList [Player.currentBlockInfo.fileIndexInList].rowCubesList [4]);
	}

	[Theory]
	[InlineData ("hole", "Hole")]
	[InlineData ("water", "Water")]
	public void FallingIntoAHoleOrOpenWaterEndsTheRun (string into, string dieType)
	{
		// Rails are off in both cases; water is pinned at 1 only for the water case.
		Start (rails: 0, water: into == "water" ? 1 : 0, baseRows: 8);
		Scene.Hop ("up");
		Scene.Hop ("up");
		if (into == "hole")
			Ahead.SetHoleState (false);
		else
			Assert.True (RunUntil (() => PartOver (Ahead, 2) == null, 20));
		Scene.Hop ("up");
		Engine.Run (1f);

		Assert.Equal (GameController.GameState.Finished, State);
		Assert.Equal (dieType, DieType);
		// A fall leaves the player below y 0.
		Assert.True (Player.transform.position.y < 0);
		Assert.Empty (Engine.Errors);
	}

	[Fact]
	public void ALogCarriesThePlayerAndCarriesItOff ()
	{
		Start (rails: 0, water: 1, baseRows: 8);
		Scene.Hop ("up");
		Scene.Hop ("up");
		Assert.Equal (TerrainBuilder.cubeTypes.water, Ahead.cubeType);
		// Waits until a trunk part is within a quarter unit of the cube ahead, so the hop lands on
		// it.
		Assert.True (RunUntil (() => PartOver (Ahead, 0.25f) != null, 20));
		Scene.Hop ("up");

		Assert.True (Player.isInTrunk);
		Assert.Equal (GameController.GameState.Playing, State);
		// The player is parented to the trunk's behaviour, so it moves with it.
		Assert.Equal (Player.currentTrunkPart.parentBehaviour.transform, Player.transform.parent);
		float x = Player.transform.position.x;
		Engine.Run (0.3f);
		// Over 0.3 seconds the player's x moves in the trunk's dir.
		Assert.Equal (Player.currentTrunkPart.parentBehaviour.dir, System.Math.Sign (Player.transform.position.x - x));

		// The trunk carries the player away, and the run ends with dieType Other.
		Assert.True (RunUntil (() => State == GameController.GameState.Finished, 15));
		Assert.Equal ("Other", DieType);
		Assert.Empty (Engine.Errors);
	}

	[Fact]
	public void TwoRiversThenLandChangeTheClima ()
	{
		Start (rails: 0, water: 1);
		// Water rows are built up to z maxFiles + 1; water is then switched off and at least one
		// more row is built, which must bring the second terrain's clima.
		BuildRowsTo (Terrain.maxFiles + 1);
		Terrain.waterDificultyOverPlayTime = new AnimationCurve (new Keyframe (0, 0));
		BuildRowsTo (Terrain.lastFarZ);

		TerrainsManager.climaTypes second = TerrainsManager.instance.terrainsMeshes [1].clima;
		Assert.Equal (second, TerrainsManager.instance.currentClima);
		Assert.Equal (second, Terrain.cubeList.Last ().climaType);
		Assert.Equal (TerrainsManager.instance.GetCurrentTerrainData ().cameraColor, Camera.main.backgroundColor);
	}

	[Fact]
	public void JurassicRailsBringStampedesAndFuturisticRailsTrains ()
	{
		Start (rails: 1, water: 0);
		TerrainsManager.instance.nextClima = TerrainsManager.climaTypes.jurassic;
		// Setting nextClima and then calling OnClimaChange switches to jurassic; the rail rows
		// built after this have ec and no vc.
		TerrainsManager.instance.OnClimaChange ();
		BuildRowsTo (Terrain.maxFiles + 3);
		Assert.Contains (Terrain.cubeList, r => r.ec != null && r.vc == null);
		Assert.True (RunUntil (() => Pooled<DinosaurBehaviour> ().Length > 1, 10));

		TerrainsManager.instance.nextClima = TerrainsManager.climaTypes.futuristic;
		TerrainsManager.instance.OnClimaChange ();
		// Each round builds at least one more row, for at most 60 rounds, until some rail row has
		// a train.
		for (int i = 0; i < 60 && !Terrain.cubeList.Any (r => r.vc != null && r.vc.train != null); i++)
			BuildRowsTo (Terrain.lastFarZ);
		GameObject train = Terrain.cubeList.First (r => r.vc != null && r.vc.train != null).vc.train;
		// Waits up to 15 seconds for the train's x to fall strictly between 3 and 5, excluding
		// exactly 4.
		Assert.True (RunUntil (() => train.transform.position.x > 4 && train.transform.position.x < 5 || train.transform.position.x < 4 && train.transform.position.x > 3, 15));
	}
}
