/*
 * Tests skin powers, blasts and creatures on terrain that Start reduces to grass rows, with no
 * rails, no water and no trees past the first rows. Helpers find a cube by row and column, plant a
 * burning tree as the terrain does, roll for a catapult and spawn zombie-type walkers. They rely
 * on RunUntil from RunTests to advance time until a condition holds. The tests follow Deadpool's
 * charge and Jake's stomp, turret shots, meteors and creeper blasts that open holes which grow
 * back, catapults under blasts, and how zombies and creepers move, chase and die.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static RunTests;

public class PowersTests
{
	static TerrainBuilder Terrain => TerrainBuilder.instance;
	static CrossyController Player => CrossyController.instance;
	static GameObject PowerButton => SpecialHabilitiesManager.instance.powerButton;

	/// <summary>
	/// The scene with grass rows only and no trees past the first rows; it may start at a far row, wear a
	/// power skin (unlocked earlier) and have more rows; then the first hops.
	/// </summary>
	static void Start (int skin = 0, int fromRow = 0, int rows = 0, int hops = 1)
	{
		Scene.Build (1);
		// A curve fixed at 0 keeps rails and water out for the whole run.
		Terrain.railsDificultyOverPlayTime = Terrain.waterDificultyOverPlayTime = new AnimationCurve (new Keyframe (0, 0));
		Terrain.treesPercent = 0;
		if (rows > 0)
			Terrain.maxFiles = rows;
		// Starting the terrain and the camera at fromRow lets a test begin past distance-gated
		// features, such as meteors past row 50.
		Terrain.lastFarZ = fromRow;
		Camera.main.transform.position += Vector3.forward * fromRow;
		Engine.Run (1f);
		if (skin > 0) {
			// The skin is unlocked directly, and the market clicks then wear it before the first
			// hop.
			MarketController.instance.items [skin].unlocked = true;
			Scene.Click ("market");
			Scene.Click ("skin-" + skin);
			Scene.Click ("market");
			Engine.Frame ();
		}
		for (int i = 0; i < hops; i++)
			Scene.Hop ("up");
	}

	/// <summary>Every new row brings a creeper (or a zombie on the zombie terrain); two hops bring a new row.</summary>
	static void StartWithCreatures (TerrainBuilder.terrainTypes type)
	{
		Start (hops: 0);
		Terrain.currentType = type;
		// A creeper probability fixed at 1 makes every new row bring a creature of the current
		// terrain type.
		TerrainsManager.instance.terrainsMeshes.ForEach (t => t.creeperProbability = new AnimationCurve (new Keyframe (0, 1)));
		Scene.Hop ("up");
		Scene.Hop ("up");
	}

	static CubeObjectInfo Cube (int z, int x)
	{
		// First throws if no loaded row has that z. The x is a column index within the row.
		return Terrain.cubeList.First (r => r.rowCubesList [0].z == z).rowCubesList [x];
	}

	static int Z => Player.currentBlockInfo.z;

	/// <summary>A tree on the cube, placed as the terrain places one, and burning as hell's trees do.</summary>
	static GameObject Tree (CubeObjectInfo cube)
	{
		PoolItem tree = PoolManager.Spawn ("obstacle");
		tree.trans.parent = cube.transform.GetChild (0);
		tree.trans.localPosition = Vector3.up;
		cube.hasObstacle = true;
		cube.obstacle = tree.gameObject;
		// Each terrain mesh is given the cube, which is what makes Burning true for this tree.
		TerrainsManager.instance.terrainsMeshes.ForEach (t => t.AddEffectToBlock (cube));
		return tree.gameObject;
	}

	static bool Burning => TerrainsManager.instance.terrainsMeshes.Any (t => t.obstacleEffects.Any (e => e.cubesWithEffect.Count > 0));

	/// <summary>The terrain's catapult roll on its last two rows, until it places one; the catapult's first cube.</summary>
	static CubeObjectInfo Catapult ()
	{
		CubeObjectInfo cube1 = null;
		// The roll is retried up to 20 times on the second-to-last row, and the result is null if
		// no catapult was placed.
		for (int i = 0; i < 20 && cube1 == null; i++) {
			Terrain.CreateCatapult ();
			cube1 = Terrain.cubeList [Terrain.cubeList.Count - 2].rowCubesList.FirstOrDefault (c => c.obstacle != null && c.obstacle.GetComponentInChildren<TriggerCatapult> () != null);
		}
		return cube1;
	}

	static T Walker<T> (string pool, CubeObjectInfo cube) where T : ZombieBehaviour
	{
		T w = PoolManager.Spawn (pool).GetComponent<T> ();
		// The walker's transform and target are set before Init, which places it on the given
		// cube.
		w.mTrans = w.transform;
		w.target = Player.transform;
		w.Init (cube);
		return w;
	}

	static bool IsHole (CubeObjectInfo cube) => cube.cubeType == TerrainBuilder.cubeTypes.hole;

	[Fact]
	public void DeadpoolChargesThroughTreesAndJakeStompsOne ()
	{
		Start (Scene.DeadpoolSkin, hops: 0);
		// The power button appears only once the run has started.
		Assert.False (PowerButton.activeSelf);
		Scene.Hop ("up");
		int from = Z;
		GameObject tree = Tree (Cube (from + 3, 4));
		Assert.True (Burning);
		Assert.True (PowerButton.activeSelf);
		Scene.Click ("power");
		Assert.False (PowerButton.activeSelf);
		Assert.True (RunUntil (() => PowerButton.activeSelf, 8));
		// The charge covers 10 or 11 rows, burns through the tree on its way, and leaves the score
		// at Z minus 5.
		Assert.InRange (Z - from, 10, 11);
		Assert.Equal (Z - 5, ScoreManager.instance.currentScore);
		Assert.False (tree.activeSelf || Burning);
		Assert.True (Player.canswipe && !Player.scaring);
		Assert.Empty (Engine.Errors);

		Start (Scene.JakeSkin);
		tree = Tree (Cube (Z + 1, 4));
		Scene.Hop ("up");
		// Start already made one hop, so the hop into the tree keeps Z at 6. After the power the
		// same hop lands on 7, and the tree is gone.
		Assert.Equal (6, Z);
		Scene.Click ("power");
		Engine.Run (0.3f);
		Scene.Hop ("up");
		Assert.Equal (7, Z);
		Assert.False (tree.activeSelf || Player.currentBlockInfo.hasObstacle || Burning);
		Assert.Equal (GameController.GameState.Playing, GameController.instance.gState);
		Assert.Empty (Engine.Errors);
	}

	[Fact]
	public void ATurretShotAndAMeteorBlastCubesThatGrowBack ()
	{
		Start (fromRow: 60);
		CubeObjectInfo treeCube = Cube (Z + 3, 4), turretCube = Cube (Z + 5, 4);
		GameObject tree = Tree (treeCube);
		FuturisticEnemieBehaviour turret = PoolManager.Spawn ("FuturisticEnemie", turretCube.transform.position).GetComponent<FuturisticEnemieBehaviour> ();
		turret.Initialize (turretCube);
		// The turret's shot removes the tree two rows in front of it. The tree's cube and the
		// turret's cube stay solid, while the four cubes beside the tree's cube become holes.
		Assert.True (RunUntil (() => !tree.activeSelf, 3));
		Assert.False (treeCube.hasObstacle || IsHole (treeCube) || IsHole (turretCube) || Burning);
		CubeObjectInfo[] blasted = { Cube (Z + 2, 4), Cube (Z + 4, 4), Cube (Z + 3, 3), Cube (Z + 3, 5) };
		Assert.All (blasted, c => Assert.True (IsHole (c)));
		// 2.3 seconds are enough for every blasted cube to grow back as grass.
		Engine.Run (2.3f);
		Assert.All (blasted, c => Assert.Equal (TerrainBuilder.cubeTypes.grass, c.cubeType));

		// Meteors fall in hell by day, past row 50.
		WeatherController.instance.weatherType = WeatherController.weatherTypes.day;
		TerrainsManager.instance.currentClima = TerrainsManager.climaTypes.infierno;
		Assert.True (Scene.HostEvent ("meteor"));
		Engine.Frame ();
		MeteoritoBehaviour meteor = PoolManager.instance.GetComponentInChildren<MeteoritoBehaviour> ();
		CubeObjectInfo hit = meteor.targetCube;
		Assert.InRange (hit.z, Z, Z + 4);
		Tree (hit);
		// The meteor makes a hole of its target cube within 1.5 seconds, removes the tree's
		// burning with it, and the meteor itself is then put away.
		Assert.True (RunUntil (() => IsHole (hit), 1.5f));
		Assert.False (Burning);
		Assert.False (meteor.gameObject.activeInHierarchy);
		Engine.Run (2.3f);
		Assert.Equal (TerrainBuilder.cubeTypes.grass, hit.cubeType);
		Assert.Empty (Engine.Errors);
	}

	[Fact]
	public void ZombiesAndCreepersChaseThePlayerAndAWagonSquashesOne ()
	{
		StartWithCreatures (TerrainBuilder.terrainTypes.zombie);
		Assert.True (RunUntil (() => CreeperManager.instance.currentZombies.Count > 0, 3));
		// Zombies chase the player until one reaches the player's position, within 0.2 units, and
		// ends the run.
		Assert.True (RunUntil (() => GameController.instance.gState == GameController.GameState.Finished, 30));
		Assert.Contains (CreeperManager.instance.currentZombies, z => Vector3.Distance (z.transform.position, Player.transform.position) < 0.2f);
		Assert.Empty (Engine.Errors);

		// A creeper lights its fuse beside the player and blasts the player's cube.
		StartWithCreatures (TerrainBuilder.terrainTypes.creeper);
		Assert.True (RunUntil (() => CreeperManager.instance.currentCreepers.Any (c => c.exploding), 30));
		CubeObjectInfo cube = Player.currentBlockInfo;
		Assert.True (RunUntil (() => GameController.instance.gState == GameController.GameState.Finished, 5));
		Assert.True (IsHole (cube));
		Assert.Equal (CrossyController.CrossyControllerState.Dead, Player.mState);
		Assert.True (CreeperManager.instance.explodedCreepers > 0);
		Assert.Empty (Engine.Errors);

		StartWithCreatures (TerrainBuilder.terrainTypes.creeper);
		Assert.True (RunUntil (() => CreeperManager.instance.currentCreepers.Count > 0, 3));
		CreeperBehaviour creeper = CreeperManager.instance.currentCreepers [0];
		CubeObjectInfo under = creeper.currentBlockInfo;
		// A wagon spawned on the creeper flattens it and frees its cube. The squash counts once in
		// both the creeper manager and the task counter.
		PoolManager.Spawn ("Wagon", creeper.transform.position);
		Engine.Run (0.5f);
		Assert.DoesNotContain (creeper, CreeperManager.instance.currentCreepers);
		Assert.True (creeper.transform.localScale.y < 0.2f);
		Assert.True (under.isFree);
		Assert.Equal (1, CreeperManager.instance.explodedCreepers);
		Assert.Equal (1, TaskController.instance.explodedCreepers);
		Assert.Empty (Engine.Errors);
	}

	[Fact]
	public void ABlastAtTheCornerOfTheGridReachesOnlyTheCubesOnIt ()
	{
		Start ();
		int last = Terrain.maxFiles - 1;
		CreeperBehaviour creeper = Walker<CreeperBehaviour> ("creeper", Terrain.cubeList [last].rowCubesList [0]);
		creeper.Explode ();
		// The blast opens the creeper's own cube and the cubes beside it in a plus shape clipped
		// by the grid. At column 0 of the last row that is (last,0), (last-1,0) and (last,1), but
		// not the diagonal (last-1,1).
		for (int z = last - 2; z <= last; z++)
			for (int x = 0; x < 3; x++)
				Assert.Equal ((x == 0 && z >= last - 1) || (x == 1 && z == last), IsHole (Terrain.cubeList [z].rowCubesList [x]));
		Assert.False (creeper.gameObject.activeSelf);
		Assert.Equal (1, CreeperManager.instance.explodedCreepers);
		Assert.Empty (Engine.Errors);
	}

	[Fact]
	public void ACatapultStaysUnderABlastWhileThePlayerFliesOnIt ()
	{
		Start (rows: 9);
		CubeObjectInfo cube1 = Catapult ();
		GameObject catapult = cube1.obstacle;
		// rowIndexInList is used as the column here: the player steps right or left, at most 8
		// times, until it matches the catapult's column, and then hops up onto it.
		for (int i = 0; i < 8 && Player.currentBlockInfo.rowIndexInList != cube1.rowIndexInList; i++)
			Scene.Hop (Player.currentBlockInfo.rowIndexInList < cube1.rowIndexInList ? "right" : "left");
		Scene.Hop ("up");
		Assert.True (Player.onCatapult);
		cube1.OnCreeperExploded ();
		// While the player is on it, a blast leaves the catapult and its cube as they were. Once
		// the player is off, the same blast removes the catapult and leaves no hole.
		Assert.True (catapult.activeSelf && cube1.hasObstacle);

		Assert.True (RunUntil (() => !Player.onCatapult, 6));
		cube1.OnCreeperExploded ();
		Assert.False (catapult.activeSelf || cube1.hasObstacle || IsHole (cube1));
		Assert.Empty (Engine.Errors);
	}

	[Fact]
	public void ATurretShotBlowsUpACatapultAndTheCubesAroundIt ()
	{
		Start (rows: 12);
		CubeObjectInfo cube1 = Catapult ();
		GameObject catapult = cube1.obstacle;
		Scene.Hop ("up");
		int x = cube1.rowIndexInList;
		CubeObjectInfo turretCube = Cube (Z + 5, x);
		// The turret sits five rows ahead in the catapult's column, and its shot removes the
		// catapult without making a hole of the catapult's cube.
		PoolManager.Spawn ("FuturisticEnemie", turretCube.transform.position).GetComponent<FuturisticEnemieBehaviour> ().Initialize (turretCube);
		Assert.True (RunUntil (() => !catapult.activeSelf, 3));
		Assert.False (cube1.hasObstacle || Cube (Z + 4, x).hasObstacle || IsHole (cube1));
		Assert.True (IsHole (Cube (Z + 2, x)) && IsHole (Cube (Z + 3, x - 1)));
		Assert.Empty (Engine.Errors);
	}

	[Fact]
	public void HolesGrowBackRailFirstAndKeepTheirTypeUnderASecondBlast ()
	{
		Start ();
		CubeObjectInfo grass = Cube (Z + 2, 1), rail = Cube (Z + 2, 7);
		rail.cubeType = TerrainBuilder.cubeTypes.rail;
		grass.OnCreeperExploded ();
		rail.OnCreeperExploded ();
		Engine.Run (0.5f);
		grass.OnCreeperExploded ();
		// Blasting a cube that is already a hole keeps it a hole. At 0.9 seconds the rail cube is
		// back as rail while the grass cube is still open; by 3.2 seconds the grass is back and
		// free.
		Assert.True (IsHole (grass) && IsHole (rail));
		Engine.Run (0.4f);
		Assert.Equal (TerrainBuilder.cubeTypes.rail, rail.cubeType);
		Assert.True (IsHole (grass));
		Engine.Run (2.3f);
		Assert.Equal (TerrainBuilder.cubeTypes.grass, grass.cubeType);
		Assert.True (grass.isFree);
		Assert.Empty (Engine.Errors);
	}

	[Fact]
	public void DeadpoolChargesThroughAWagonAndPastWaterAndHolesToStopOnASafeCube ()
	{
		Start (Scene.DeadpoolSkin, rows: 24);
		int from = Z;
		PoolManager.Spawn ("Wagon", Cube (from + 5, 4).transform.position);
		// The wagon at +5 and the water at +10 and +11 lie in the charge's path. The cube at +12
		// is changed through SetHoleState while the charge is under way, and the charge ends on
		// the first cube after it.
		Cube (from + 10, 4).cubeType = TerrainBuilder.cubeTypes.water;
		Cube (from + 11, 4).cubeType = TerrainBuilder.cubeTypes.water;
		Scene.Click ("power");
		Engine.Run (0.5f);
		Cube (from + 12, 4).SetHoleState (false);
		Assert.True (RunUntil (() => PowerButton.activeSelf, 8));
		Assert.Equal (from + 13, Z);
		Assert.Equal (GameController.GameState.Playing, GameController.instance.gState);
		Assert.Empty (Engine.Errors);
	}

	[Fact]
	public void AZombieNeverStepsOnWaterOrAnOccupiedCubeNorSpawnsOnOne ()
	{
		Start ();
		CubeObjectInfo start = Cube (Z, 7), up = Cube (Z + 1, 7);
		// Water to the left and behind, and an occupied cube ahead, leave the zombie from column 7
		// nowhere to step. For four seconds it stays on its cube with its x unchanged.
		Cube (Z, 6).cubeType = Cube (Z - 1, 7).cubeType = TerrainBuilder.cubeTypes.water;
		up.isFree = false;
		ZombieBehaviour zombie = Walker<ZombieBehaviour> ("zombie", start);
		Engine.Run (4f);
		Assert.Same (start, zombie.currentBlockInfo);
		Assert.Equal (start.transform.position.x, zombie.transform.position.x);

		up.isFree = true;
		Assert.True (RunUntil (() => zombie.currentBlockInfo == up, 3));
		// Moving frees the cube it leaves and takes the one it enters.
		Assert.True (start.isFree && !up.isFree);

		var last = Terrain.cubeList [Terrain.maxFiles - 1].rowCubesList.Concat (Terrain.cubeList [Terrain.maxFiles - 2].rowCubesList).ToList ();
		CubeObjectInfo free = last.First (c => c.cubeType == 0 && !c.hasObstacle);
		// On the last two rows only one grass cube with no obstacle is left free, and Initialize
		// spawns the zombie on that cube.
		last.ForEach (c => c.isFree = c == free);
		ZombieBehaviour spawned = PoolManager.Spawn ("zombie").GetComponent<ZombieBehaviour> ();
		spawned.Initialize ();
		Assert.Same (free, spawned.currentBlockInfo);
		Assert.Empty (Engine.Errors);
	}
}
