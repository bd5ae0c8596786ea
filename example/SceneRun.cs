// The run's part of the scene: camera, lights, the player, the managers of the run and the world,
// the climas with their data, the pool prefabs and row creators, and the rows `look` prints.
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public static partial class Scene
{
	// The climas of a run, in the order it goes through them.
	static readonly TerrainsManager.climaTypes[] RunClimas = {
		TerrainsManager.climaTypes.montanaVerde, TerrainsManager.climaTypes.jurassic, TerrainsManager.climaTypes.futuristic,
		TerrainsManager.climaTypes.desierto, TerrainsManager.climaTypes.montanaNieve, TerrainsManager.climaTypes.infierno,
		TerrainsManager.climaTypes.candy
	};

	/// <summary>
	/// Sets up the whole run: it resets the shared game settings, then makes the camera, lights,
	/// managers, climas, pool prefabs, row creators and the player, and finally adds the run's
	/// `look` writer. The pools list is created before the first RunPool call, because RunPool adds
	/// every prefab to it.
	/// </summary>
	static void BuildRun ()
	{
		// These settings are static and outlive a scene, so they are reset here to a plain normal
		// game.
		VariablesGenerales.gameType = GameType.Normal;
		VariablesGenerales.skinChallengeID = 0;
		VariablesGenerales.watchedVideos = 0;

		GameObject cam = Make ("Main Camera");
		cam.tag = "MainCamera";
		// x = 4 is the middle column of the 9-wide rows, whose columns 0..8 match world x in
		// RunMark.
		cam.transform.position = new Vector3 (4, 9, 0);
		cam.transform.eulerAngles = new Vector3 (55, 0, 0);
		cam.AddComponent<Camera> ();
		cam.AddComponent<CameraController> ().cameraSpeed = 4;

		WeatherController weather = Make ("Weather").AddComponent<WeatherController> ();
		weather.sideLight = Make ("Side Light").AddComponent<Light> ();
		weather.frontLight = Make ("Front Light").AddComponent<Light> ();
		weather.dayDetailsShader = Shader.Find ("Details/Day");
		weather.nightDetailsShader = Shader.Find ("Details/Night");
		weather.detailsMaterialGreenMountain = RunMaterial ("details green");
		weather.detailsMaterialDesert = RunMaterial ("details desert");
		weather.detailsMaterialSnowMountain = RunMaterial ("details snow");
		weather.detailsMaterialInferno = RunMaterial ("details inferno");
		weather.detailsMaterialJurassic = RunMaterial ("details jurassic");
		weather.detailsMaterialCandy = RunMaterial ("details candy");
		weather.detailsMaterialFuture = RunMaterial ("details future");

		GameObject run = Make ("Run");
		GameController game = run.AddComponent<GameController> ();
		game.loadingPanel = Make ("Loading", run.transform);
		game.otherGamePackage = "com.example.othergame";
		ScoreManager score = run.AddComponent<ScoreManager> ();
		score.scoreLabel = Make ("Score", run.transform).AddComponent<UILabel> ();
		score.bestScoreLabel = Make ("Best", run.transform).AddComponent<UILabel> ();
		run.AddComponent<VirtualCurrency> ();
		run.AddComponent<CrossyDirectionController> ();
		run.AddComponent<DiamondsController> ();
		run.AddComponent<SocialManager> ();

		PickUpsManager pickUps = run.AddComponent<PickUpsManager> ();
		// The quest counter hangs under a holder and starts hidden. Its "Count" text is its first
		// child, which RunLook reads through GetChild(0).
		pickUps.takeDiamondUI = Make ("Quest Counter", Make ("Quest Counter Holder", run.transform).transform);
		pickUps.takeDiamondUI.SetActive (false);
		pickUps.takeDiamondAnim = pickUps.takeDiamondUI.AddComponent<Animation> ();
		// The diamond animation plays only when it is called, not when the counter appears.
		pickUps.takeDiamondAnim.playAutomatically = false;
		pickUps.takeDiamondAnim.AddClip (RunClip ("takeDiamondAnim"), "takeDiamondAnim");
		Make ("Count", pickUps.takeDiamondUI.transform).AddComponent<UnityEngine.UI.Text> ();

		AudioManager audio = Make ("Audio").AddComponent<AudioManager> ();
		audio.source = audio.gameObject.AddComponent<AudioSource> ();
		// These three groups come first. BuildOnline later looks up a "hud" group and creates it
		// if it is missing.
		audio.groups = new List<AudioManager.ClipGroup> {
			RunClips ("Characters", "jump", "hit", "fall", "fallInTrunk", "destroyObstacle", "laser", "CreeperExplode"),
			RunClips ("Effects", "diamond", "water", "scream", "estampida", "electricRail", "catapult", "CrecerTerreno"),
			RunClips ("ambient", "train")
		};
		MusicManager music = Make ("Music").AddComponent<MusicManager> ();
		music.source = music.gameObject.AddComponent<AudioSource> ();
		// Music loops because one clip stays on while a menu or the search for an opponent lasts.
		music.source.loop = true;
		music.menuClip = RunSound ("menu");
		music.findingClip = RunSound ("finding");

		TerrainsManager terrains = Make ("Terrains").AddComponent<TerrainsManager> ();
		terrains.snowFlakes = Make ("Snow Flakes", terrains.transform);
		terrains.cookiesFlakes = Make ("Cookie Flakes", terrains.transform);
		// The run starts in the first clima of RunClimas.
		terrains.currentClima = RunClimas [0];
		terrains.terrainsMeshes = new List<TerrainMeshes> ();
		// One TerrainMeshes is added per clima, in RunClimas order, with meshes, materials and
		// sounds named after the clima.
		for (int i = 0; i < RunClimas.Length; i++) {
			TerrainsManager.climaTypes clima = RunClimas [i];
			terrains.terrainsMeshes.Add (new TerrainMeshes {
				name = clima.ToString (), clima = clima,
				creeperProbability = RunCurve (0, 0, 40, 0, 150, 0.15f),
				diffuseMaterial = RunMaterial (clima + " diffuse"), transparentMaterial = RunMaterial (clima + " transparent"),
				riverMaterial = RunMaterial (clima + " river"), creeperMesh = RunMesh (clima + " creeper"),
				mountainMesh = new [] { RunMesh (clima + " mountain") }, railMesh = RunMesh (clima + " rail"),
				fallRiverEffectName = "splash", fallRiverClipName = "water", vehicleNames = new List<string> { "Wagon" },
				markerID = clima.ToString (), pickUpName = clima == TerrainsManager.climaTypes.candy ? "candies" : "mushrooms",
				platformName = clima == TerrainsManager.climaTypes.futuristic ? "hover cars" : "logs",
				clip = RunSound (clima + " music"), obstacleEffects = RunObstacleEffects (clima),
				cameraColor = new Color (i / 7f, 0.6f, 1 - i / 7f)
			});
		}

		PoolManager pool = Make ("Pools").AddComponent<PoolManager> ();
		pool.prefabs = new List<GameObject> ();
		TerrainBuilder builder = Make ("Terrain").AddComponent<TerrainBuilder> ();
		// A row is nine cubes wide, and RunLook draws a grid of this width.
		builder.maxRowLength = 9;
		builder.maxFiles = 16;
		builder.typeNames = new List<TypeName> ();
		// Each cube type maps to one pool name, and each cube gets a GrowCube clip that waits to
		// be played.
		foreach (TerrainBuilder.cubeTypes type in new [] { TerrainBuilder.cubeTypes.grass, TerrainBuilder.cubeTypes.water, TerrainBuilder.cubeTypes.rail }) {
			string name = type == TerrainBuilder.cubeTypes.grass ? "Grass Cube" : type == TerrainBuilder.cubeTypes.water ? "Water Cube" : "Rail Cube";
			builder.typeNames.Add (new TypeName { type = type, poolName = name });
			GameObject cube = RunPool (name);
			cube.AddComponent<CubeObjectInfo> ();
			Animation grow = cube.AddComponent<Animation> ();
			grow.playAutomatically = false;
			grow.AddClip (RunClip ("GrowCube"), "GrowCube");
			// The model is the cube's child 0. RunLook tells a tree from a catapult by whether the
			// obstacle's parent is this child.
			RunModel (Make ("model", cube.transform), name);
		}
		// Each curve gives keys as (time, value) pairs. Rail difficulty is 0 at time 0, 0.3 at
		// time 15 and 0.45 at time 100.
		builder.railsDificultyOverPlayTime = RunCurve (0, 0, 15, 0.3f, 100, 0.45f);
		builder.waterDificultyOverPlayTime = RunCurve (0, 0, 15, 0.25f, 100, 0.35f);
		// Log speed goes from 0.8 at time 0 to 1.6 at time 200.
		builder.trunksVelocityOverPlayTime = RunCurve (0, 0.8f, 200, 1.6f);
		builder.treesPercent = 0.15f;
		builder.groundDetailsPercent = 0.2f;
		builder.defaultCubeMesh = RunMesh ("cube");
		builder.startBuildingMesh = RunMesh ("start building");
		builder.startLeftBuildingMesh = RunMesh ("start left building");
		builder.startRightBuildingMesh = RunMesh ("start right building");
		builder.endBuildingMesh = RunMesh ("end building");
		builder.endLeftBuildingMesh = RunMesh ("end left building");
		builder.endRightBuildingMesh = RunMesh ("end right building");
		builder.buildingMesh = RunMesh ("building");
		builder.leftBuildingMesh = RunMesh ("left building");
		builder.rightBuildingMesh = RunMesh ("right building");

		// A tree: its trigger sits on child 0, three levels below the cube (cube/model/obstacle/tree).
		GameObject tree = RunModel (Make ("tree", RunPool ("obstacle").transform), "tree");
		// An empty mesh list, so the TerrainElement has no renderers to handle.
		tree.AddComponent<TerrainElement> ().meshes = new MeshRenderer[0];
		tree.AddComponent<TriggerObstacle> ();
		tree.AddComponent<BoxCollider> ().isTrigger = true;
		RunModel (RunPool ("detail"), "flowers");
		RunPool ("splash").AddComponent<ParticleSystem> ();
		RunPool ("fire").AddComponent<ParticleSystem> ();

		GameObject river = RunPool ("river");
		river.AddComponent<MeshRenderer> ().sharedMaterial = RunMaterial ("river");
		river.AddComponent<AnimateUVs> ();
		// The river's ice child starts hidden.
		Make ("ice", river.transform).SetActive (false);
		builder.mountainPrefabNames = new [] { "Mountain1", "Mountain2", "Mountain3", "Mountain4", "Mountain5", "Mountain6" };
		for (int i = 1; i <= 11; i++) {
			GameObject mountain = RunPool ("Mountain" + i);
			// Every mountain pool, Mountain1 to Mountain11, gets a JurassicTreeComponent with a
			// single "palms" child as its trees.
			mountain.AddComponent<JurassicTreeComponent> ().trees = new [] { Make ("palms", mountain.transform) };
		}
		RunPool ("behindBuildingAll").AddComponent<TerrainElement> ().meshes = new MeshRenderer[0];
		RunPool ("behindBuilding");
		RunPool ("fogPlane");
		Make ("lights", RunPool ("futureBuilding1").transform);
		Make ("lights", RunPool ("futureBuilding2").transform);
		GameObject rail = RunPool ("trainRail");
		// The train is a 4-unit-long trigger child of the rail. RunLook marks it across three
		// cells.
		GameObject train = RunHitter (Make ("train", rail.transform), new Vector3 (4, 0.8f, 0.8f));
		// Neither the sparks nor the rail warning play on awake, so both wait until they are
		// played.
		Make ("sparks", train.transform).AddComponent<ParticleSystem> ().playOnAwake = false;
		Make ("warning", rail.transform).AddComponent<ParticleSystem> ().playOnAwake = false;

		GameObject catapult = RunPool ("Catapult");
		catapult.AddComponent<CatapultController> ();
		// The catapult sits half a unit up and half a unit forward of its cube. Its trigger is a
		// separate child.
		catapult.transform.localPosition = new Vector3 (0, 0.5f, 0.5f);
		GameObject catapultTrigger = Make ("trigger", catapult.transform);
		catapultTrigger.AddComponent<TriggerCatapult> ();
		catapultTrigger.AddComponent<BoxCollider> ().isTrigger = true;
		builder.catapultPrefab = catapult;
		RunPool ("FuturisticEnemie").AddComponent<FuturisticEnemieBehaviour> ();

		// Wagons, hares and dinosaurs all use RunHitter, so each is a trigger tagged "vehicle",
		// sized along x by its length.
		GameObject wagon = RunHitter (RunPool ("Wagon"), new Vector3 (1.6f, 0.8f, 0.8f));
		wagon.AddComponent<TerrainElement> ().meshes = new MeshRenderer[0];
		WagonBehaviour wb = wagon.AddComponent<WagonBehaviour> ();
		wb.normalModel = Make ("normal", wagon.transform);
		wb.halloweenModel = Make ("halloween", wagon.transform);
		wb.lepreChauns = Make ("leprechaun", wagon.transform);
		wb.magdalena1 = Make ("cupcake1", wagon.transform);
		wb.magdalena2 = Make ("cupcake2", wagon.transform);
		RunHitter (RunPool ("liebre"), new Vector3 (0.8f, 0.8f, 0.6f)).AddComponent<DinosaurBehaviour> ();
		RunHitter (RunPool ("dinosaur"), new Vector3 (1.2f, 1, 0.8f)).AddComponent<DinosaurBehaviour> ();

		string[] trunks = { "trunkSmall", "trunk", "trunkLong" }, cars = { "carSmall", "car", "carLong" };
		// Trunks and cars get 1, 2 and 3 parts by index. Each car adds a solid box as wide as its
		// part count.
		for (int i = 0; i < 3; i++) {
			RunTrunk (trunks [i], i + 1);
			GameObject car = RunTrunk (cars [i], i + 1);
			car.AddComponent<CarBehaviour> ();
			car.AddComponent<BoxCollider> ().size = new Vector3 (i + 1, 0.6f, 0.8f);
		}

		// RunPickUp returns the trigger child, so these behaviours sit on the child. RunLook finds
		// them on a cube with GetComponentInChildren.
		RunPickUp ("diamond").AddComponent<DiamondBehaviour> ();
		RunPickUp ("diamondCage").AddComponent<DiamondCage> ();
		RunPickUp ("questItem").AddComponent<PickUpBehaviour> ().type = PickUpType.QUEST_ITEM;

		builder.vehicleCreatorPrefab = Prefab ("VehicleCreator");
		builder.vehicleCreatorPrefab.AddComponent<VehicleCreator> ();
		builder.estampidaCreatorPrefab = Prefab ("EstampidaCreator");
		builder.estampidaCreatorPrefab.AddComponent<EstampidaCreator> ();
		builder.trunkCreatorPrefab = Prefab ("TrunkCreator");
		TrunkCreator trunkCreator = builder.trunkCreatorPrefab.AddComponent<TrunkCreator> ();
		// The trunk creator takes its names from the same arrays used to pool the trunks and cars
		// above.
		trunkCreator.trunks = trunks;
		trunkCreator.futuristicCars = cars;

		GameObject player = Make ("Player");
		player.tag = "Player";
		// The player is a 0.6-unit trigger tagged "Player".
		BoxCollider body = player.AddComponent<BoxCollider> ();
		body.isTrigger = true;
		body.size = Vector3.one * 0.6f;
		player.AddComponent<CrossyController> ();

		AddLook (RunLook);
	}

	static Material RunMaterial (string name)
	{
		// Every material uses the built-in "Diffuse" shader and differs only by name.
		Material m = new Material (Shader.Find ("Diffuse"));
		m.name = name;
		return m;
	}

	/// <summary>Hell's trees burn: the effect goes on obstacles whose mesh is named "tree".</summary>
	static List<ObstacleEffect> RunObstacleEffects (TerrainsManager.climaTypes clima)
	{
		List<ObstacleEffect> effects = new List<ObstacleEffect> ();
		// Only infierno gets an effect: the "fire" pool placed one unit above obstacles that use a
		// mesh named "tree".
		if (clima == TerrainsManager.climaTypes.infierno)
			effects.Add (new ObstacleEffect { effectPoolName = "fire", obstacleMesh = RunMesh ("tree"), position = Vector3.up, cubesWithEffect = new List<CubeObjectInfo> () });
		return effects;
	}

	static Mesh RunMesh (string name)
	{
		return new Mesh { name = name };
	}

	static AnimationClip RunClip (string name)
	{
		return new AnimationClip { name = name, length = 0.5f };
	}

	static AudioClip RunSound (string name)
	{
		// A mono clip of 44100 samples at 44100 Hz, so it lasts one second and is not streamed.
		return AudioClip.Create (name, 44100, 1, 44100, false);
	}

	static AudioManager.ClipGroup RunClips (string group, params string[] names)
	{
		AudioManager.ClipGroup g = new AudioManager.ClipGroup { name = group, clips = new List<AudioClip> () };
		foreach (string n in names)
			g.clips.Add (RunSound (n));
		return g;
	}

	/// <summary>A curve through (time, value) pairs.</summary>
	static AnimationCurve RunCurve (params float[] points)
	{
		AnimationCurve curve = new AnimationCurve ();
		// Values are read in pairs, so the count must be even. For example, (0, 0, 15, 0.3, 100,
		// 0.45) adds the keys (0, 0), (15, 0.3) and (100, 0.45).
		for (int i = 0; i < points.Length; i += 2)
			curve.AddKey (points [i], points [i + 1]);
		return curve;
	}

	/// <summary>A pool prefab: a PoolItem on its root, listed in the PoolManager.</summary>
	static GameObject RunPool (string name)
	{
		GameObject go = Prefab (name);
		go.AddComponent<PoolItem> ();
		// Every pool prefab goes into the manager's list, in the order it is made.
		PoolManager.instance.prefabs.Add (go);
		return go;
	}

	/// <summary>A mesh under go at child 0 (go/mesh with MeshFilter and MeshRenderer).</summary>
	static GameObject RunModel (GameObject go, string meshName)
	{
		GameObject mesh = Make ("mesh", go.transform);
		mesh.AddComponent<MeshFilter> ().sharedMesh = RunMesh (meshName);
		mesh.AddComponent<MeshRenderer> ();
		// Returns go, not the new mesh child, so callers can keep adding components to go.
		return go;
	}

	/// <summary>Something that runs the player over: a trigger box tagged "vehicle".</summary>
	static GameObject RunHitter (GameObject go, Vector3 size)
	{
		go.tag = "vehicle";
		BoxCollider box = go.AddComponent<BoxCollider> ();
		box.isTrigger = true;
		box.size = size;
		return go;
	}

	/// <summary>A log (or hover car) of n parts one unit apart around its root: root/model (Animation)/part k/mesh.</summary>
	static GameObject RunTrunk (string name, int n)
	{
		GameObject root = RunPool (name);
		TrunkBehaviour trunk = root.AddComponent<TrunkBehaviour> ();
		trunk.trunkParts = new List<TrunkPartBehaviour> ();
		GameObject model = Make ("model", root.transform);
		Animation anim = model.AddComponent<Animation> ();
		anim.playAutomatically = false;
		anim.AddClip (RunClip ("trunkAnimation"), "trunkAnimation");
		anim.AddClip (RunClip ("trunkAnimation2"), "trunkAnimation2");
		for (int k = 0; k < n; k++) {
			GameObject partObject = RunModel (Make ("part" + k, model.transform), name);
			// Parts are centred on the root: n = 3 gives x of -1, 0 and 1, n = 2 gives -0.5 and
			// 0.5, and n = 1 gives 0.
			partObject.transform.localPosition = new Vector3 (k - (n - 1) / 2f, 0, 0);
			partObject.tag = "trunk";
			partObject.AddComponent<BoxCollider> ();
			TrunkPartBehaviour part = partObject.AddComponent<TrunkPartBehaviour> ();
			part.parentBehaviour = trunk;
			// localIndex matches the part's place in trunkParts.
			part.localIndex = k;
			trunk.trunkParts.Add (part);
		}
		return root;
	}

	/// <summary>Something the player takes by stepping on it: its trigger on child 0 recycles the pooled root.</summary>
	static GameObject RunPickUp (string name)
	{
		GameObject child = Make (name + " trigger", RunPool (name).transform);
		child.AddComponent<BoxCollider> ().isTrigger = true;
		// The trigger is half the size of a cube.
		child.transform.localScale = Vector3.one * 0.5f;
		return child;
	}

	/// <summary>
	/// The run as the player sees it: state, score, clima, then the rows from 8 ahead to 1 behind, far ones
	/// first. Grass . water ~ rail = hole o; T tree, C catapult, d diamond, D cage, ? quest item, E turret,
	/// W wagon, S stampede, t train, L log or hover car, c creeper, z zombie, @ the player.
	/// </summary>
	static void RunLook (TextWriter o)
	{
		GameController game = GameController.instance;
		CrossyController player = CrossyController.instance;
		TerrainsManager terrains = TerrainsManager.instance;
		// None prints as "standing" and Moving as "hopping". Any other state prints its name in
		// lower case.
		string state = player.mState == CrossyController.CrossyControllerState.None ? "standing" : player.mState == CrossyController.CrossyControllerState.Moving ? "hopping" : player.mState.ToString ().ToLower ();
		if (player.isInTrunk || player.onCatapult)
			state += player.isInTrunk ? " on a log" : " on a catapult";
		o.WriteLine ("Run: {0}, player {1} | score {2} best {3}{4} | diamonds {5}", game.gState, state, ScoreManager.instance.scoreLabel.text,
			ScoreManager.instance.bestScoreLabel.text, ScoreManager.instance.bestScoreDone ? " (new best!)" : "", VirtualCurrency.instance.currency);
		o.WriteLine ("Clima: {0} (next {1}), {2}{3}", terrains.currentClima, terrains.nextClima, WeatherController.instance.weatherType,
			game.loadingPanel.activeSelf ? " | loading" : "");
		// The counter's text is read from the first child of the animated counter.
		if (PickUpsManager.instance.takeDiamondUI.activeInHierarchy)
			o.WriteLine ("Quest counter: " + PickUpsManager.instance.takeDiamondAnim.transform.GetChild (0).GetComponent<UnityEngine.UI.Text> ().text);

		List<RowCubeInfo> rows = TerrainBuilder.instance.cubeList;
		// Without rows or a current block there is no grid to draw, so only the header lines are
		// printed.
		if (rows == null || rows.Count == 0 || player.currentBlockInfo == null)
			return;
		// Grid row r stands for world row first + r, which assumes the rows are consecutive from
		// the first cube's z.
		int width = TerrainBuilder.instance.maxRowLength, first = rows [0].rowCubesList [0].z;
		char[,] grid = new char[rows.Count, width];
		for (int r = 0; r < rows.Count; r++) {
			for (int x = 0; x < width; x++) {
				// Each row must hold at least width cubes, or this index fails.
				CubeObjectInfo cube = rows [r].rowCubesList [x];
				char c = cube.cubeType == TerrainBuilder.cubeTypes.water ? '~' : cube.cubeType == TerrainBuilder.cubeTypes.rail ? '='
					: cube.cubeType == TerrainBuilder.cubeTypes.hole ? 'o' : '.';
				// A tree sits on the cube's model; a catapult on the cube, or (its far cube) nowhere on it.
				if (cube.hasObstacle)
					c = cube.obstacle != null && cube.obstacle.transform.parent == cube.transform.GetChild (0) ? 'T' : 'C';
				// An obstacle effect (F) replaces T or C, and a pick-up found below then replaces
				// any of them.
				if (cube.obstacleEffect != null)
					c = 'F';
				if (cube.GetComponentInChildren<DiamondBehaviour> () != null)
					c = 'd';
				else if (cube.GetComponentInChildren<DiamondCage> () != null)
					c = 'D';
				else if (cube.GetComponentInChildren<PickUpBehaviour> () != null)
					c = '?';
				grid [r, x] = c;
			}
		}
		// Moving things are marked by world position over the cube marks. Later marks overwrite
		// earlier ones, so creepers and zombies win over vehicles.
		Transform pools = PoolManager.instance.transform;
		foreach (FuturisticEnemieBehaviour e in pools.GetComponentsInChildren<FuturisticEnemieBehaviour> ())
			RunMark (grid, first, e.transform.position, 0, 'E');
		foreach (TrunkPartBehaviour part in pools.GetComponentsInChildren<TrunkPartBehaviour> ())
			RunMark (grid, first, part.transform.position, 0, 'L');
		foreach (WagonBehaviour w in pools.GetComponentsInChildren<WagonBehaviour> ())
			RunMark (grid, first, w.transform.position, 0, 'W');
		foreach (DinosaurBehaviour d in pools.GetComponentsInChildren<DinosaurBehaviour> ())
			RunMark (grid, first, d.transform.position, 0, 'S');
		foreach (RowCubeInfo row in rows)
			if (row.vc != null && row.vc.train != null)
				RunMark (grid, first, row.vc.train.transform.position, 1, 't');
		// The creeper manager is made by BuildPowers, so the run can be drawn without it.
		if (CreeperManager.instance != null) {
			foreach (CreeperBehaviour c in CreeperManager.instance.currentCreepers)
				RunMark (grid, first, c.transform.position, 0, 'c');
			foreach (ZombieBehaviour z in CreeperManager.instance.currentZombies)
				RunMark (grid, first, z.transform.position, 0, 'z');
		}
		// The player is marked last, by list indices rather than position, so '@' always shows.
		grid [player.currentBlockInfo.fileIndexInList, player.currentBlockInfo.rowIndexInList] = '@';

		int at = player.currentBlockInfo.fileIndexInList;
		// Rows are printed from eight ahead down to one behind, clamped to the list. For example,
		// at index 3 in 20 rows, rows 11 down to 2 are printed.
		for (int r = Mathf.Min (at + 8, rows.Count - 1); r >= Mathf.Max (at - 1, 0); r--) {
			RowCubeInfo row = rows [r];
			StringBuilder line = new StringBuilder ();
			for (int x = 0; x < width; x++)
				line.Append (grid [r, x]);
			string kind = row.rowType.ToString ();
			// Only non-grass rows show a direction, with '>' for a positive direction.
			if (row.rowType != TerrainBuilder.cubeTypes.grass)
				kind += row.direction > 0 ? " >" : " <";
			if (row.ec != null)
				kind += " stampede";
			if (row.vc != null && row.vc.train != null)
				kind += " train";
			if (row.rowType == TerrainBuilder.cubeTypes.water && row.climaType == TerrainsManager.climaTypes.futuristic)
				kind += " hover cars";
			// The row number is right-aligned in three characters after the grid line.
			o.WriteLine ("  {0}  row {1,3} {2}", line, first + r, kind);
		}
	}

	static void RunMark (char[,] grid, int firstRow, Vector3 position, int halfLength, char c)
	{
		// For example, a train at x 4.4, z 27 with first row 20 gives r = 7 and x = 4, so
		// halfLength 1 marks cells 3 to 5. Cells outside the grid are skipped.
		int r = Mathf.RoundToInt (position.z) - firstRow;
		int x = Mathf.RoundToInt (position.x);
		for (int i = x - halfLength; i <= x + halfLength; i++)
			if (r >= 0 && r < grid.GetLength (0) && i >= 0 && i < grid.GetLength (1))
				grid [r, i] = c;
	}
}
