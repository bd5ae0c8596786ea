/*
 * Generates and scrolls an endless strip of terrain rows built from pooled cubes. CreateCubesBase
 * lays down maxFiles rows at start, and from then on Update swaps one row whenever the camera's
 * whole-number z changes: RecycleRow removes the oldest row at cubeList[0] and CreateNewRow
 * appends one at lastFarZ. GetRandomRowInfo decides each row's type, direction, speed, clima and
 * per-cube obstacles from difficulty curves and the last few rows, and PrepareCubeInfo turns that
 * plan into spawned cubes. Each row also owns side mountains or buildings, spawners and extra
 * objects, all kept in its RowCubeInfo so they leave with it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TerrainBuilder : MonoBehaviour {

	/// <summary>
	/// Each row has one type, and every cube in it gets that same type; typeNames maps a cube type
	/// to the pool its cube is spawned from.
	/// </summary>
	public enum cubeTypes { grass, grassTree, water, lava, rail, hole };
	public enum terrainTypes { creeper, zombie };
	/// <summary>
	/// Set in Awake; Update also reaches the row methods through it.
	/// </summary>
	public static TerrainBuilder instance;
	public terrainTypes currentType;

	public List<RowInfo> rowConfigs;


	//Assets Info
	[SerializeField]
	public List<TypeName> typeNames;

	/// <summary>
	/// Rows ordered oldest first: index 0 is recycled next and the last entry is the newest, at the
	/// far end. Within a row, cube j sits at x = j.
	/// </summary>
	[SerializeField]
	public List<RowCubeInfo> cubeList;
	/// <summary>
	/// Cubes per row. The right mountain is placed at x = maxRowLength + 2, and catapult and enemy
	/// placement skip cube 0 and cube maxRowLength - 1.
	/// </summary>
	public int maxRowLength;
	/// <summary>
	/// Row count built at start. RecycleRow's index-shifting loop walks exactly this many rows, so
	/// cubeList must hold at least maxFiles rows whenever it runs.
	/// </summary>
	public int maxFiles;

	/// <summary>
	/// Both curves are evaluated at lastFarZ, so the chance of a rail or water row follows distance
	/// travelled; the result is compared with Random.value as a probability.
	/// </summary>
	public AnimationCurve railsDificultyOverPlayTime;
	public AnimationCurve waterDificultyOverPlayTime;
	/// <summary>
	/// Indexed with Random.Range(0, 6), which returns 0 to 5, so at least six names are needed.
	/// </summary>
	public string[] mountainPrefabNames;

	/// <summary>
	/// Z of the next row to be built; every built row uses it for placement and then increments it.
	/// ResetTerrain and ClearTerrain set it back to 0.
	/// </summary>
	public int lastFarZ;
	public float recycleTimer;
	public float recycleInterval;

	public float trunksPercent;
	public float groundDetailsPercent;
	/// <summary>
	/// Chance per cube on a normal grass row to get an obstacle; groundDetailsPercent is only
	/// rolled on cubes where this roll fails.
	/// </summary>
	public float treesPercent;
	public float waterPorcentage;

	public bool builderEnabled;

	/// <summary>
	/// Type and direction of the last row planned by GetRandomRowInfo, used to flip or keep the
	/// direction of consecutive water and rail rows.
	/// </summary>
	cubeTypes beforeType;
	float beforeDir;

	/// <summary>
	/// Last camera z, truncated to an int, for which a row swap was done.
	/// </summary>
	public int lastCamZ;
	/// <summary>
	/// Stays false until CreateCubesBase finishes, so Update cannot recycle rows that do not exist
	/// yet.
	/// </summary>
	public bool canCreate;

	public GameObject vehicleCreatorPrefab;
	public GameObject estampidaCreatorPrefab;
	public GameObject riverPrefab;
	public GameObject trunkCreatorPrefab;

	public AnimationCurve trunksVelocityOverPlayTime;

	/// <summary>
	/// All the meshes below are assigned to the MeshFilter on the cube's first child's first child;
	/// the building variants retile futuristic rows, with left and right versions for the two edge
	/// cubes.
	/// </summary>
	public Mesh defaultCubeMesh;
	public Mesh startBuildingMesh;
	public Mesh startLeftBuildingMesh;
	public Mesh startRightBuildingMesh;
	public Mesh endLeftBuildingMesh;
	public Mesh endRightBuildingMesh;
	public Mesh endBuildingMesh;
	public Mesh buildingMesh;
	public Mesh leftBuildingMesh;
	public Mesh rightBuildingMesh;

	/// <summary>
	/// Only this prefab's local position is used, as the offset for each pooled catapult.
	/// </summary>
	public GameObject catapultPrefab;
	/// <summary>
	/// Sets the singleton before any Start runs, so other components can use it from their own
	/// Start.
	/// </summary>
	void Awake () {
		instance = this;
	}

	/// <summary>
	/// The base rows must exist before TerrainsManager is told the game started.
	/// </summary>
	void Start () {
		CreateCubesBase ();
		TerrainsManager.instance.OnStartGame ();
    }

    /// <summary>
    /// Asks SocialManager to run its LoginSocial method after a one-second delay.
    /// </summary>
    void Login() {
		SocialManager.instance.Invoke ("LoginSocial", 1.0f);
	}

	public void StartGame () {
		builderEnabled = true;
	}

	/// <summary>
	/// One row is recycled and one created per detected change in camera z, which keeps the row
	/// count at maxFiles.
	/// </summary>
	void Update () {

		if (!canCreate)
			return;

		// The cast truncates toward zero, so a move from 4.9 to 5.0 triggers a swap but 5.0 to 5.9
		// does not.
		if ((int)Camera.main.transform.position.z != lastCamZ) {
			lastCamZ = (int)Camera.main.transform.position.z;

			instance.RecycleRow ();
			instance.CreateNewRow ();
		}
	}


	/// <summary>
	/// Builds the initial maxFiles rows at z = lastFarZ onward, then turns on scrolling.
	/// ResetTerrain calls it again after tearing everything down.
	/// </summary>
	void CreateCubesBase () {

		// Weather is started before any row is planned.
		WeatherController.instance.OnStartGame ();
		// Replaces the list outright; callers that rebuild must already have recycled the old
		// rows' objects.
		cubeList = new List<RowCubeInfo> ();


		for (int k = 0; k < maxFiles; k++) {
			// With start true, GetRandomRowInfo always returns a grass row, and k controls the
			// forced obstacles on the first rows.
			RowInfo ri = GetRandomRowInfo (true, k);
			RowCubeInfo rci = new RowCubeInfo ();

			rci.otherObjects = new List<GameObject> ();

			// The row is added before its cubes are built, so cubeList.Count - 1 is this row and
			// Count - 2 the one before it.
			cubeList.Add (rci);

			rci.rowType = ri.rowType;
			rci.direction = ri.direction;
			rci.waterVel = ri.waterVel;
			rci.climaType = ri.climaType;

			if (rci.rowType == cubeTypes.rail) {
				GameObject vc = Instantiate (vehicleCreatorPrefab);
				VehicleCreator vehicleCreator = vc.GetComponent<VehicleCreator> ();
				rci.vc = vehicleCreator;
				vehicleCreator.row = rci;
			} else if (rci.rowType == cubeTypes.water) {
				PoolItem river = PoolManager.Spawn("river");
				rci.river = river.gameObject;

				river.transform.position = new Vector3 (3.8f, -0.25f , lastFarZ);
			
				rci.waterVel = ri.waterVel;
				river.GetComponent<AnimateUVs> ().scrollSpeed = -ri.waterVel * 2.2f;

				GameObject tc = Instantiate (trunkCreatorPrefab);
				TrunkCreator trunkCreator = river.GetComponent<TrunkCreator> ();
				rci.tc = trunkCreator;
				trunkCreator.row = rci;
			}

			// Each cube is spawned at x = j and z = lastFarZ, which is only incremented after the
			// whole row is done.
			for (int j = 0; j < maxRowLength; j++) {

				CubeObjectInfo coi = PrepareCubeInfo (ri, k, j); 

				cubeList [k].rowCubesList.Add (coi);

				// This retiling sits inside the cube loop, so it reruns after every cube is added;
				// the edge assignments then use whichever cube is currently last in the row.
				if (cubeList.Count > 3) {
					if (rci.climaType == TerrainsManager.climaTypes.futuristic) {
						// A grass or rail row right after water gets the start building meshes.
						if (cubeList [cubeList.Count - 2].rowType == cubeTypes.water && (rci.rowType == cubeTypes.grass || rci.rowType == cubeTypes.rail)) {
								
							for (int i = 0; i < rci.rowCubesList.Count; i++) {
								if (rci.rowCubesList [i].transform.GetChild (0).GetChild (0).GetComponent<MeshFilter> ()) {
									rci.rowCubesList [i].transform.GetChild (0).GetChild (0).GetComponent<MeshFilter> ().mesh = startBuildingMesh;
								}
							}

							rci.rowCubesList [0].transform.GetChild (0).GetChild (0).GetComponent<MeshFilter> ().mesh = startLeftBuildingMesh;
							rci.rowCubesList [rci.rowCubesList.Count - 1].transform.GetChild (0).GetChild (0).GetComponent<MeshFilter> ().mesh = startRightBuildingMesh;

						} else if ((cubeList [cubeList.Count - 2].rowType == cubeTypes.grass || cubeList [cubeList.Count - 2].rowType == cubeTypes.rail) && rci.rowType == cubeTypes.water) {

							for (int i = 0; i < cubeList [cubeList.Count - 2].rowCubesList.Count; i++) {
								if (cubeList [cubeList.Count - 2].rowCubesList [i].transform.GetChild (0).GetChild (0).GetComponent<MeshFilter> ()) {
									cubeList [cubeList.Count - 2].rowCubesList [i].transform.GetChild (0).GetChild (0).GetComponent<MeshFilter> ().mesh = endBuildingMesh;
								}
							}

							cubeList [cubeList.Count - 2].rowCubesList [0].transform.GetChild (0).GetChild (0).GetComponent<MeshFilter> ().mesh = endLeftBuildingMesh;
							cubeList [cubeList.Count - 2].rowCubesList [rci.rowCubesList.Count - 1].transform.GetChild (0).GetChild (0).GetComponent<MeshFilter> ().mesh = endRightBuildingMesh;
						} else if (ri.rowType == cubeTypes.grass || ri.rowType == cubeTypes.rail) {
							for (int i = 0; i < rci.rowCubesList.Count; i++) {
								if (rci.rowCubesList [i].transform.GetChild (0).GetChild (0).GetComponent<MeshFilter> ()) {
									rci.rowCubesList [i].transform.GetChild (0).GetChild (0).GetComponent<MeshFilter> ().mesh = buildingMesh;
								}
							}

							rci.rowCubesList [0].transform.GetChild (0).GetChild (0).GetComponent<MeshFilter> ().mesh = leftBuildingMesh;
							rci.rowCubesList [rci.rowCubesList.Count - 1].transform.GetChild (0).GetChild (0).GetComponent<MeshFilter> ().mesh = rightBuildingMesh;
						}
					}
				}
			}

			// Non-futuristic rows get side mountains and futuristic rows get side buildings, never
			// both; every row then gets its behind terrain.
			if (rci.climaType != TerrainsManager.climaTypes.futuristic)
				CreateMountain (lastFarZ, rci.rowType);

			if (rci.climaType == TerrainsManager.climaTypes.futuristic)
				CreateFuturisticBuildings (rci, lastFarZ);
			
			CreateBehindTerrain (rci, lastFarZ);
			lastFarZ++;
		}

		// Syncing lastCamZ here keeps Update from swapping a row on the very next frame.
		canCreate = true;
		lastCamZ = (int)Camera.main.transform.position.z;
		GameController.instance.ShowLoading (false);
	}

	/// <summary>
	/// Spawns cube j of row i from the pool and copies the row plan onto its CubeObjectInfo. It
	/// reads lastFarZ for z, so it must run before the caller increments it.
	/// </summary>
	public CubeObjectInfo PrepareCubeInfo(RowInfo ri, int i, int j){

		// Assumes typeNames has an entry for every cube type in use.
		string poolName = typeNames.Find (cubeT => cubeT.type == ri.cubesInfo [j].cubeType).poolName;
		// Futuristic rail rows are built from grass cubes and then given building meshes.
		if (ri.climaType == TerrainsManager.climaTypes.futuristic && ri.rowType == cubeTypes.rail) {
			poolName = "Grass Cube";
		}
		PoolItem cube = PoolManager.Spawn (poolName);
		cube.trans.position = new Vector3 (j, 0.0f, lastFarZ);

		CubeObjectInfo cubeInfo = cube.GetComponent<CubeObjectInfo> ();
		cubeInfo.isFree = true;
		cubeInfo.fileIndexInList = i;
		cubeInfo.rowIndexInList = j;
		cubeInfo.cubeType = ri.cubesInfo [j].cubeType;
		cubeInfo.direction = ri.direction;
		cubeInfo.velocity = ri.cubesInfo [j].velocity;
		// Water cubes sit 0.25 lower than the other cube types.
		if (ri.cubesInfo [j].cubeType == cubeTypes.water) {
			cube.trans.position -= Vector3.up * 0.25f;
		}

		cubeInfo.hasObstacle = ri.cubesInfo [j].hasObstacle;
		cubeInfo.hasDetail = ri.cubesInfo [j].hasDetail;

		// Obstacle wins over detail; either one is parented to the cube's first child at local (0,
		// 1, 0) and stored in the same obstacle field, which RecycleRow later returns to the pool.
		if (cubeInfo.hasObstacle) {
			PoolItem obstacle = PoolManager.Spawn("obstacle");
			obstacle.trans.parent = cube.trans.GetChild (0);
			obstacle.trans.localScale = Vector3.one;
			obstacle.trans.localPosition = Vector3.zero + Vector3.up;
			cubeInfo.obstacle = obstacle.gameObject;

			obstacle.GetComponentInChildren<TerrainElement> ().SetClima (ri.climaType);
			TerrainsManager.instance.GetCurrentTerrainData ().AddEffectToBlock (cubeInfo);
		} else if (cubeInfo.hasDetail) {
			PoolItem detail = PoolManager.Spawn("detail");
			detail.trans.parent = cube.trans.GetChild (0);
			detail.trans.localScale = Vector3.one;
			detail.trans.localPosition = Vector3.zero + Vector3.up;
			cubeInfo.obstacle = detail.gameObject;
		}

		// Pooled cubes may still carry a building mesh set by earlier futuristic retiling, so
		// grass cubes are reset to the default mesh here.
		if (cubeInfo.cubeType == cubeTypes.grass) {
			cube.trans.GetChild (0).GetChild (0).GetComponent<MeshFilter> ().mesh = defaultCubeMesh;
		}

		// The branch uses the row index i, not the cube position j. In CreateNewRow the retiling
		// that follows the cube loop overwrites these meshes on every futuristic rail row.
		if (ri.climaType == TerrainsManager.climaTypes.futuristic && cubeInfo.cubeType == cubeTypes.rail) {
			if (i == 0) {
				cube.trans.GetChild (0).GetChild (0).GetComponent<MeshFilter> ().mesh = leftBuildingMesh;
			} else if (i == 8) {
				cube.trans.GetChild (0).GetChild (0).GetComponent<MeshFilter> ().mesh = rightBuildingMesh;
			} else {
				cube.trans.GetChild (0).GetChild (0).GetComponent<MeshFilter> ().mesh = buildingMesh;
			}
		}

		return cubeInfo;
	}

	/// <summary>
	/// Adds scenery under the row at (4, -1.5, posZ), placed in rci.otherObjects so RecycleRow
	/// returns it with the row. Water rows get nothing here except the fog plane in futuristic
	/// clima.
	/// </summary>
	public void CreateBehindTerrain(RowCubeInfo rci, int posZ){
		if (rci.climaType == TerrainsManager.climaTypes.futuristic) {
			if (rci.rowType == cubeTypes.grass || rci.rowType == cubeTypes.rail) {

				PoolItem behindTerrain = PoolManager.Spawn ("behindBuilding");
				// Cleared so that a parent left over from earlier use is detached.
				behindTerrain.trans.parent = null;
				behindTerrain.trans.position = new Vector3 (4.0f, -1.5f, posZ);

				rci.otherObjects.Add (behindTerrain.gameObject);
			}
		} else {
			if (rci.rowType == cubeTypes.grass || rci.rowType == cubeTypes.rail) {

				PoolItem behindTerrain = PoolManager.Spawn ("behindBuildingAll");
				behindTerrain.trans.parent = null;
				behindTerrain.trans.position = new Vector3 (4.0f, -1.5f, posZ);
				behindTerrain.GetComponent<TerrainElement> ().SetClima (rci.climaType);

				rci.otherObjects.Add (behindTerrain.gameObject);
			}
		}

		// Futuristic rows of every type handled here (grass, rail or water) also get a fog plane.
		if (rci.climaType == TerrainsManager.climaTypes.futuristic) {
			if (rci.rowType == cubeTypes.grass || rci.rowType == cubeTypes.rail || rci.rowType == cubeTypes.water) {
				PoolItem plane = PoolManager.Spawn ("fogPlane");
				plane.trans.parent = null;
				plane.trans.position = new Vector3 (4.0f, -1.5f, posZ);

				rci.otherObjects.Add (plane.gameObject);
			}
		}
	}

	/// <summary>
	/// Places a pair of tall buildings, one on each side, once three fresh grass rows are
	/// available. Needs at least four rows.
	/// </summary>
	public void CreateFuturisticBuildings(RowCubeInfo rci, int posZ){
		if (cubeList.Count < 4)
			return;
		
		// The newest row and the two before it must be grass, and the three rows before the newest
		// must be unclaimed. Example: with rows A, B, C, D (D newest), if B, C, D are grass and A,
		// B, C are unclaimed, the pair is placed and B, C, D are marked. For the next row E, D is
		// already marked, so nothing is placed.
		if (cubeList [cubeList.Count - 1].rowType == cubeTypes.grass && !cubeList [cubeList.Count - 2].sideOccupied && cubeList [cubeList.Count - 2].rowType == cubeTypes.grass 
			&& !cubeList [cubeList.Count - 3].sideOccupied && cubeList [cubeList.Count - 3].rowType == cubeTypes.grass && !cubeList [cubeList.Count - 4].sideOccupied) {

			cubeList [cubeList.Count - 1].sideOccupied = true;
			cubeList [cubeList.Count - 2].sideOccupied = true;
			cubeList [cubeList.Count - 3].sideOccupied = true;

			// Each building picks one of the two pools with equal odds.
			string poolName = (Random.value > 0.5f)?"futureBuilding1":"futureBuilding2";
			PoolItem builing1 = PoolManager.Spawn (poolName);
			builing1.trans.parent = null;
			// The left building sits at x between -4 and -3.5, the right one at x between 11 and
			// 12, both at y between -3 and 1.5, one row behind posZ.
			builing1.trans.position = new Vector3 (Random.Range (-3.5f, -4.0f), Random.Range (1.5f, -3.0f), posZ - 1);

			rci.otherObjects.Add (builing1.gameObject);

			// The building's first child is shown with a 30% chance.
			builing1.trans.GetChild (0).gameObject.SetActive (Random.value < 0.3f);

			poolName = (Random.value > 0.5f)?"futureBuilding1":"futureBuilding2";
			PoolItem builing2 = PoolManager.Spawn (poolName);
			builing2.trans.parent = null;
			builing2.trans.position = new Vector3 (Random.Range (11.0f, 12.0f), Random.Range (1.5f, -3.0f), posZ - 1);

			rci.otherObjects.Add (builing2.gameObject);

			builing2.trans.GetChild (0).gameObject.SetActive (Random.value < 0.3f);
		}
	}

	/// <summary>
	/// Spawns the side mountains for the newest row at z. The left one is always created, while the
	/// right one is skipped in some cases where the previous row is water or rail.
	/// </summary>
	public void CreateMountain(int z, cubeTypes cubeType){
		string poolName = string.Empty;

		// Water and rail rows use fixed left pools; a grass row after water or rail uses
		// "Mountain3"; otherwise a random name is picked.
		if (cubeType == cubeTypes.water || cubeType == cubeTypes.rail) {
			if (cubeType == cubeTypes.water) {
				poolName = "Mountain7";
			} else {
				poolName = "Mountain8";
			}
		} else {

			if (cubeList.Count > 2) {
				if(cubeList[cubeList.Count - 2].rowType == cubeTypes.water || cubeList[cubeList.Count - 2].rowType == cubeTypes.rail){
					poolName = "Mountain3";
				}else{
					poolName = mountainPrefabNames [Random.Range (0, 6)];	
				}
			} else {
				poolName = mountainPrefabNames [Random.Range (0, 6)];	
			}
		}

		// The left mountain sits at (-1, 1, z) and is stored on the newest row so RecycleRow can
		// return it.
		PoolItem leftMountain = PoolManager.Spawn (poolName);
		leftMountain.trans.position = new Vector3 (-1f, 1.0f, z);

		// Trees on a mountain that has a JurassicTreeComponent are enabled only in jurassic clima.
		cubeList [cubeList.Count - 1].mountainLeft = leftMountain.gameObject;
		if (leftMountain.GetComponent<JurassicTreeComponent> ()) {
			leftMountain.GetComponent<JurassicTreeComponent> ().SetTrees (cubeList [cubeList.Count - 1].climaType == TerrainsManager.climaTypes.jurassic);
		}

		// The row index is kept because both the right mountain and its tree toggle must use the
		// same row.
		int position = cubeList.Count - 1;

		// A water row after water or rail gets no right mountain; otherwise water uses "Mountain9"
		// and rail "Mountain10".
		if (cubeType == cubeTypes.water || cubeType == cubeTypes.rail) {
			if (cubeType == cubeTypes.water) {
				if(cubeList[cubeList.Count - 2].rowType == cubeTypes.water || cubeList[cubeList.Count - 2].rowType == cubeTypes.rail){
					return;
				} else {
					poolName = "Mountain9";
				}
			}else if (cubeType == cubeTypes.rail) {
				poolName = "Mountain10";
			}
		} else {

			// A grass row after water or rail returns with no right mountain. If there are more
			// than two rows and the previous one is grass, poolName is not changed, so the right
			// mountain uses the same random name picked for the left one. Only with two rows or
			// fewer is a new name drawn.
			if (cubeList.Count > 2) {
				if(cubeList[cubeList.Count - 2].rowType == cubeTypes.water || cubeList[cubeList.Count - 2].rowType == cubeTypes.rail){
					poolName = "Mountain11";
					return;
				}
			}	else{
				poolName = mountainPrefabNames [Random.Range (0, 6)];	
			}
		}

		PoolItem rightMountain = PoolManager.Spawn (poolName);

		// The right mountain is placed two units past the last cube and three units lower than the
		// left one.
		rightMountain.trans.position = new Vector3 (maxRowLength + 2, -3.0f, z);
		cubeList [position].mountainRight = rightMountain.gameObject;
		if (rightMountain.GetComponent<JurassicTreeComponent> ()) {
			rightMountain.GetComponent<JurassicTreeComponent> ().SetTrees (cubeList [position].climaType == TerrainsManager.climaTypes.jurassic);
		}

	}

	/// <summary>
	/// Plans, builds and decorates one row at lastFarZ, then advances lastFarZ. Update calls it
	/// right after RecycleRow, so cubeList has maxFiles - 1 rows on entry.
	/// </summary>
	public void CreateNewRow () {

		// The file argument is only read when start is true, so 0 is a placeholder.
		RowInfo ri = GetRandomRowInfo (false, 0);
		RowCubeInfo rci = new RowCubeInfo ();

		rci.otherObjects = new List<GameObject> ();

		// Added first so the helpers below can treat cubeList's last entry as this row.
		cubeList.Add (rci);

		rci.rowType = ri.rowType;
		rci.direction = ri.direction;
		rci.waterVel = ri.waterVel;
		rci.climaType = ri.climaType;

		// While the player rides a catapult, each new row counts as one step forward for distance,
		// unlocks and score.
		if (CrossyController.instance.onCatapult) {
			CrossyController.instance.forwardDistance++;
			UnlockCharacterController.instance.CheckDistanceUnlocks (CrossyController.instance.forwardDistance);
			ScoreManager.instance.UpdateDistance (CrossyController.instance.forwardDistance);
			CrossyController.instance.maxForwardDistance = CrossyController.instance.forwardDistance;
		}

		for (int i = 0; i < maxRowLength; i++) {

			// Count - 1 is this row's position in cubeList, and RecycleRow keeps fileIndexInList
			// equal to that position as rows shift.
			CubeObjectInfo coi = PrepareCubeInfo (ri, cubeList.Count - 1, i); 

			cubeList [cubeList.Count - 1].rowCubesList.Add (coi);

		}

		// Same three retiling cases as in CreateCubesBase, run once after every cube is in place.
		if (rci.climaType == TerrainsManager.climaTypes.futuristic) {
			if (cubeList [cubeList.Count - 2].rowType == cubeTypes.water && (ri.rowType == cubeTypes.grass || ri.rowType == cubeTypes.rail)) {
					
				for (int i = 0; i < rci.rowCubesList.Count; i++) {
					if (rci.rowCubesList [i].transform.GetChild (0).GetChild (0).GetComponent<MeshFilter> ()) {
						rci.rowCubesList [i].transform.GetChild (0).GetChild (0).GetComponent<MeshFilter> ().mesh = startBuildingMesh;
					}
				}

				rci.rowCubesList [0].transform.GetChild (0).GetChild (0).GetComponent<MeshFilter> ().mesh = startLeftBuildingMesh;
				rci.rowCubesList [rci.rowCubesList.Count - 1].transform.GetChild (0).GetChild (0).GetComponent<MeshFilter> ().mesh = startRightBuildingMesh;

			} else if ((cubeList [cubeList.Count - 2].rowType == cubeTypes.grass || cubeList [cubeList.Count - 2].rowType == cubeTypes.rail) && rci.rowType == cubeTypes.water) {

				for (int i = 0; i < cubeList [cubeList.Count - 2].rowCubesList.Count; i++) {
					if (cubeList [cubeList.Count - 2].rowCubesList [i].transform.GetChild (0).GetChild (0).GetComponent<MeshFilter> ()) {
						cubeList [cubeList.Count - 2].rowCubesList [i].transform.GetChild (0).GetChild (0).GetComponent<MeshFilter> ().mesh = endBuildingMesh;
					}
				}

				cubeList [cubeList.Count - 2].rowCubesList [0].transform.GetChild (0).GetChild (0).GetComponent<MeshFilter> ().mesh = endLeftBuildingMesh;
				cubeList [cubeList.Count - 2].rowCubesList [rci.rowCubesList.Count - 1].transform.GetChild (0).GetChild (0).GetComponent<MeshFilter> ().mesh = endRightBuildingMesh;
			} else if (ri.rowType == cubeTypes.grass || ri.rowType == cubeTypes.rail) {
				for (int i = 0; i < rci.rowCubesList.Count; i++) {
					if (rci.rowCubesList [i].transform.GetChild (0).GetChild (0).GetComponent<MeshFilter> ()) {
						rci.rowCubesList [i].transform.GetChild (0).GetChild (0).GetComponent<MeshFilter> ().mesh = buildingMesh;
					}
				}

				rci.rowCubesList [0].transform.GetChild (0).GetChild (0).GetComponent<MeshFilter> ().mesh = leftBuildingMesh;
				rci.rowCubesList [rci.rowCubesList.Count - 1].transform.GetChild (0).GetChild (0).GetComponent<MeshFilter> ().mesh = rightBuildingMesh;
			}
		}

		// Jurassic rail rows get no vehicle creator of their own.
		if (rci.rowType == cubeTypes.rail) {
			if (rci.climaType == TerrainsManager.climaTypes.jurassic) {
				// GetRandomRowInfo makes jurassic rails come in runs of three, so this fires on
				// the third rail and gives the middle row of the run a single EstampidaCreator.
				if (rci.rowType == cubeTypes.rail && cubeList [cubeList.Count - 2].rowType == cubeTypes.rail && cubeList [cubeList.Count - 3].rowType == cubeTypes.rail) {
					GameObject ec = Instantiate (estampidaCreatorPrefab);
					EstampidaCreator estampidaCreator = ec.GetComponent<EstampidaCreator> ();
					cubeList [cubeList.Count - 2].ec = estampidaCreator;
					estampidaCreator.row = cubeList [cubeList.Count - 2];
				}
			} else {
				// Every non-jurassic rail row gets its own VehicleCreator bound to it.
				GameObject vc = Instantiate (vehicleCreatorPrefab);
				VehicleCreator vehicleCreator = vc.GetComponent<VehicleCreator> ();
				rci.vc = vehicleCreator;
				vehicleCreator.row = rci;

				if (rci.climaType == TerrainsManager.climaTypes.futuristic) {
					// Futuristic rails also get a pooled track whose first child is handed to the
					// VehicleCreator as its train.
					PoolItem trainRail = PoolManager.Spawn ("trainRail");
					trainRail.trans.parent = null;
					trainRail.trans.position = new Vector3 (4.0f, 0.5f, lastFarZ);

					rci.otherObjects.Add (trainRail.gameObject);

					vehicleCreator.train = trainRail.trans.GetChild (0).gameObject;
				}
			}
		} else if (rci.rowType == cubeTypes.water) {
			// This random speed, not the planned waterVel, drives the river's texture scroll and
			// the trunk creator; rci.waterVel keeps the planned value.
			float vel = Random.Range (1.2f, 2.8f);


			rci.waterVel = ri.waterVel;
			if (rci.climaType != TerrainsManager.climaTypes.futuristic) {
				PoolItem river = PoolManager.Spawn ("river");
				rci.river = river.gameObject;

				river.transform.position = new Vector3 (3.8f, -0.25f, lastFarZ);

			
				river.GetComponent<AnimateUVs> ().scrollSpeed = -vel;
			}
			GameObject tc = Instantiate (trunkCreatorPrefab);
			TrunkCreator trunkCreator = tc.GetComponent<TrunkCreator> ();
			rci.tc = trunkCreator;
			trunkCreator.StartTrunkCreator (rci, vel);
		}
		// Non-futuristic rows get a 5% chance of a catapult; all other rows try an enemy, which
		// CreateFuturisticEnemie itself limits to futuristic grass.
		if (Random.value < 0.05f && rci.climaType != TerrainsManager.climaTypes.futuristic) {
			CreateCatapult ();
		}else{
			CreateFuturisticEnemie ();
		}
		// Same mountains, buildings and behind terrain as in CreateCubesBase, then
		// DiamondsController is told about the row before lastFarZ moves on.
		if (rci.climaType != TerrainsManager.climaTypes.futuristic)
			CreateMountain (lastFarZ, rci.rowType);
		if (rci.climaType == TerrainsManager.climaTypes.futuristic)
			CreateFuturisticBuildings (rci, lastFarZ);

		CreateBehindTerrain (rci, lastFarZ);
		DiamondsController.instance.OnNewLineCreated (rci);
		lastFarZ++;
	}

	/// <summary>
	/// Tries to place one catapult spanning the same x in the previous row and the newest row. It
	/// needs at least two rows.
	/// </summary>
	public void CreateCatapult(){
		int pos = 0;
		foreach(CubeObjectInfo actual in cubeList[cubeList.Count - 1].rowCubesList){			
			// Both cubes must be free grass with no obstacle or detail, the edge positions are
			// skipped, and each qualifying cube passes only a 20% roll; the first success ends the
			// scan.
			if (!actual.hasDetail && !actual.hasObstacle && actual.isFree && actual.cubeType == cubeTypes.grass && Random.value > 0.8f  && pos > 0 && pos < maxRowLength - 1
				&& !cubeList [cubeList.Count - 2].rowCubesList [pos].hasDetail && !cubeList [cubeList.Count - 2].rowCubesList [pos].hasObstacle && cubeList [cubeList.Count - 2].rowCubesList [pos].isFree && cubeList [cubeList.Count - 2].rowCubesList [pos].cubeType == cubeTypes.grass) {
				GameObject catapult = PoolManager.Spawn ("Catapult").gameObject;
				// The catapult is parented to the previous row's cube, and its trigger gets that
				// cube as cube1 and the newest row's cube as cube2.
				catapult.transform.parent = cubeList [cubeList.Count - 2].rowCubesList [pos].transform;
				catapult.transform.localPosition = catapultPrefab.transform.localPosition;

				catapult.transform.GetChild (0).GetComponent <TriggerCatapult> ().cube1 = cubeList [cubeList.Count - 2].rowCubesList [pos];
				catapult.transform.GetChild (0).GetComponent <TriggerCatapult> ().cube2 = actual;

				// Both cubes are marked as blocked, but only the previous row's cube holds the
				// catapult as its obstacle, so that cube's recycle returns it.
				cubeList [cubeList.Count - 2].rowCubesList [pos].hasObstacle = true;
				actual.hasObstacle = true;
				cubeList [cubeList.Count - 2].rowCubesList [pos].obstacle = catapult;
				break;
			} 
			pos++;
		}
	}

	/// <summary>
	/// Spawns at most one enemy on the middle of the three newest rows when all three are
	/// futuristic grass, and only when there are more than five rows.
	/// </summary>
	public void CreateFuturisticEnemie(){
		List<CubeObjectInfo> candidateCubes = new List<CubeObjectInfo> ();
		if (cubeList.Count > 5) {
			if(cubeList[cubeList.Count - 1].climaType  == TerrainsManager.climaTypes.futuristic && cubeList[cubeList.Count - 1].rowType == cubeTypes.grass
			   && cubeList[cubeList.Count - 2].climaType  == TerrainsManager.climaTypes.futuristic && cubeList[cubeList.Count - 2].rowType == cubeTypes.grass
			   && cubeList[cubeList.Count - 3].climaType  == TerrainsManager.climaTypes.futuristic && cubeList[cubeList.Count - 3].rowType == cubeTypes.grass){

				// fileIndexInList is used directly as a cubeList index, which depends on
				// RecycleRow keeping it equal to the row's position.
				foreach (CubeObjectInfo obj in cubeList[cubeList.Count - 2].rowCubesList) {
					int pos = obj.rowIndexInList;
					int fil = obj.fileIndexInList;
					// A candidate needs an interior position and no obstacle anywhere in the 3 by
					// 3 block centred on it, across the previous, same and next rows.
					if(pos > 0 && pos < maxRowLength - 1 
						&& !cubeList[fil - 1].rowCubesList[pos - 1].hasObstacle && !cubeList[fil - 1].rowCubesList[pos].hasObstacle && !cubeList[fil - 1].rowCubesList[pos + 1].hasObstacle
						&& !cubeList[fil].rowCubesList[pos - 1].hasObstacle && !cubeList[fil].rowCubesList[pos].hasObstacle && !cubeList[fil].rowCubesList[pos + 1].hasObstacle
						&& !cubeList[fil + 1].rowCubesList[pos - 1].hasObstacle && !cubeList[fil + 1].rowCubesList[pos].hasObstacle && !cubeList[fil + 1].rowCubesList[pos + 1].hasObstacle){ 
						candidateCubes.Add (obj);
					}
				}

				foreach(CubeObjectInfo candidate in candidateCubes){
					// Each free candidate gets a 3% roll in order; the first hit spawns the enemy
					// half a unit above the cube and marks the cube as taken.
					if (candidate.isFree && Random.value > 0.97f) { 
						GameObject obj = PoolManager.Spawn ("FuturisticEnemie").gameObject;
						obj.transform.position = candidate.transform.position + Vector3.up * 0.5f;
						candidate.isFree = false;
						cubeList [cubeList.Count - 2].otherObjects.Add (obj);
						obj.GetComponent<FuturisticEnemieBehaviour> ().Initialize (candidate);
						break;
					}
				}

			}
			candidateCubes.Clear ();
		}
	}

	/// <summary>
	/// Removes the oldest row: returns its extra objects, cubes, river, ground and mountains to the
	/// pools, destroys its spawners, and shifts every row's index down by one. Update calls it
	/// right before CreateNewRow.
	/// </summary>
	public void RecycleRow () {


		// Extra objects (buildings, fog, rails, enemies) are recycled first and the list is
		// cleared so the RowCubeInfo holds no stale references.
		foreach (GameObject go in cubeList [0].otherObjects) {
			go.GetComponent<PoolItem> ().Recycle ();
		}

		cubeList [0].otherObjects.Clear ();
		// Effects are removed by the z of the row's first cube.
		TerrainsManager.instance.terrainsMeshes.ForEach (tm => tm.RecycleEffectsForFile (cubeList [0].rowCubesList [0].z));

		foreach (CubeObjectInfo pc in cubeList [0].rowCubesList) {

			// Renderers under a cube with an obstacle or detail are turned back on before it
			// returns to the pool.
			if (pc.hasObstacle || pc.hasDetail) {
				MeshRenderer[] mr = pc.gameObject.GetComponentsInChildren<MeshRenderer> ();
				foreach(MeshRenderer renderer in mr)
					renderer.enabled = true;
				
				// Creepers under a water cube are unparented and recycled on their own. Water
				// obstacles are not recycled through the obstacle field.
				if (pc.cubeType == cubeTypes.water && pc.hasObstacle) {
					List<CreeperBehaviour> behaviours = pc.gameObject.GetComponentsInChildren<CreeperBehaviour> ().ToList();
					if (behaviours != null) {
						foreach (CreeperBehaviour creeper in behaviours) { 
							creeper.transform.parent = null;
							creeper.GetComponent<PoolItem> ().Recycle ();
						}
					}
				}
				pc.hasObstacle = false;
				if (pc.cubeType != cubeTypes.water && pc.obstacle != null) {
					pc.obstacle.GetComponent<PoolItem> ().Recycle ();
				}
			}

			// Walks backward so that, if RemoveCreeper takes the creeper out of currentCreepers,
			// the unvisited indices stay valid.
			for (int i = CreeperManager.instance.currentCreepers.Count - 1; i >=0; i--){
				CreeperBehaviour creeper = CreeperManager.instance.currentCreepers[i];
				if (creeper.currentBlockInfo == pc) {
					creeper.RemoveCreeper ();
				}
			}

			pc.GetComponent<PoolItem> ().Recycle ();
		} 

		if (cubeList [0].rowType == cubeTypes.water && cubeList [0].river != null) {
			cubeList [0].river.GetComponent<PoolItem> ().Recycle();
		}
		if (cubeList [0].rowType == cubeTypes.grass && cubeList [0].ground != null) {
			cubeList [0].ground.GetComponent<PoolItem> ().Recycle();
		}
		if (cubeList [0].mountainLeft != null) {
			cubeList [0].mountainLeft.GetComponent<PoolItem> ().Recycle();
		}
		if (cubeList [0].mountainRight != null) {	
			cubeList [0].mountainRight.GetComponent<PoolItem> ().Recycle();
		}

		// Runs before RemoveAt(0), so row 0 drops to -1 and row 1 becomes 0, keeping
		// fileIndexInList equal to list position after removal.
		for (int i = 0; i < maxFiles; i++) {
			for (int j = 0; j < maxRowLength; j++) {	

				cubeList [i].rowCubesList [j].fileIndexInList--;	
			}
		}
			
		// A rail row holds either a VehicleCreator or, for the middle row of a jurassic run, an
		// EstampidaCreator; vc is checked first.
		if (cubeList [0].rowType == cubeTypes.rail) {
			if (cubeList [0].vc != null) {
				Destroy (cubeList [0].vc.gameObject);
			} else if (cubeList [0].ec != null) {
				Destroy (cubeList [0].ec.gameObject);
			}
				
		}
		// Water rows always have a trunk creator; BeforeRecycle runs before it is destroyed.
		if(cubeList[0].rowType == cubeTypes.water) {
			cubeList [0].tc.BeforeRecycle ();
			Destroy (cubeList [0].tc.gameObject);
		}

		// Removed last, because every step above reads cubeList[0].
		cubeList.RemoveAt (0);
	}

	/// <summary>
	/// Tears down every row, recycles the whole pool, and rebuilds the base rows from z = 0,
	/// resetting the shown distance.
	/// </summary>
	public void ResetTerrain() {
		
		lastFarZ = 0;
		foreach(RowCubeInfo rci in cubeList){

			if (rci.rowType == cubeTypes.rail) {
				if (rci.vc != null) {
					Destroy (rci.vc.gameObject);
				}
				if (rci.ec != null) {
					Destroy (rci.ec.gameObject);
				}
			} else if (rci.rowType == cubeTypes.water) {
				Destroy (rci.tc.gameObject);
			}

			foreach(CubeObjectInfo cubeInfo in rci.rowCubesList){

				if (rci.rowType == cubeTypes.water) {
				} else { 
					if (cubeInfo.hasDetail || cubeInfo.hasObstacle) {
						if (cubeInfo.obstacle != null) {
							cubeInfo.obstacle.GetComponent<PoolItem> ().Recycle();
						}
					}
				}

				cubeInfo.GetComponent<PoolItem> ().Recycle ();
			}
		}

		// After the per-row cleanup, terrain effects are cleared and PoolManager.RecicleAll is
		// called for everything else.
		TerrainsManager.instance.terrainsMeshes.ForEach (tm => tm.RecycleEffects ());
		PoolManager.RecicleAll ();

		// Rebuilding replaces cubeList and sets lastCamZ and canCreate again.
		CreateCubesBase ();
		ScoreManager.instance.UpdateDistance (0);

		// When the selected market item's id is 43, the current character's ElvedexComponent also
		// removes its cats.
		if (MarketController.instance.selectedItem.id == 43) {
			CrossyController.instance.currentCharacter.GetComponent <ElvedexComponent> ().RemoveCats ();
		} 

	}

	/// <summary>
	/// Same teardown as ResetTerrain without rebuilding; cubeList, canCreate and lastCamZ are left
	/// unchanged.
	/// </summary>
	public void ClearTerrain() {

		lastFarZ = 0;
		foreach(RowCubeInfo rci in cubeList){

			if (rci.rowType == cubeTypes.rail) {
				if (rci.vc != null) {
					Destroy (rci.vc.gameObject);
				}
				if (rci.ec != null) {
					Destroy (rci.ec.gameObject);
				}
			} else if (rci.rowType == cubeTypes.water) {
				Destroy (rci.tc.gameObject);
			}

			foreach(CubeObjectInfo cubeInfo in rci.rowCubesList){

				if (rci.rowType == cubeTypes.water) {
				} else { 
					if (cubeInfo.hasDetail || cubeInfo.hasObstacle) {
						if (cubeInfo.obstacle != null) {
							cubeInfo.obstacle.GetComponent<PoolItem> ().Recycle();
						}
					}
				}

				cubeInfo.GetComponent<PoolItem> ().Recycle ();
			}
		}

		TerrainsManager.instance.terrainsMeshes.ForEach (tm => tm.RecycleEffects ());
		PoolManager.RecicleAll ();
		ScoreManager.instance.UpdateDistance (0);

		if (MarketController.instance.selectedItem.id == 43) {
			CrossyController.instance.currentCharacter.GetComponent <ElvedexComponent> ().RemoveCats ();
		} 
	}

	/// <summary>
	/// Plans one row without spawning anything. It also updates beforeType and beforeDir and may
	/// switch the clima. With start true it always returns grass, and file then controls the forced
	/// obstacles.
	/// </summary>
	public RowInfo GetRandomRowInfo(bool start, int file){
	
		RowInfo rowInfo = new RowInfo ();
		rowInfo.cubesInfo = new List<CubeInfo> ();

		cubeTypes rowType = cubeTypes.grass;

		// Base water roll, which the clima branches below may override.
		bool isWater = Random.value < waterDificultyOverPlayTime.Evaluate (lastFarZ) ? true : false;
		bool isRail = false;

		// Jurassic rails run in threes. Example: grass, rail forces rail (two in a row), which
		// forces rail again (three); after three rails, rail is off and water is re-rolled.
		if (TerrainsManager.instance.currentClima == TerrainsManager.climaTypes.jurassic && cubeList.Count > 3) {

			if (cubeList [cubeList.Count - 1].rowType == cubeTypes.rail) {
				if (cubeList[cubeList.Count - 2].rowType == cubeTypes.rail) {
					if (cubeList[cubeList.Count - 3].rowType == cubeTypes.rail) {
						isRail = false;
						isWater = Random.value < waterDificultyOverPlayTime.Evaluate (lastFarZ) ? true : false;
					} else {
						isRail = true;
						isWater = false;
					}
				} else {
					isRail = true;
					isWater = false;
				}
			}else{
				isRail = Random.value < railsDificultyOverPlayTime.Evaluate (lastFarZ) ? true : false;
			}
		} else if (TerrainsManager.instance.currentClima == TerrainsManager.climaTypes.futuristic && cubeList.Count > 5) {
			isRail = Random.value < 0.1f ? true : false;
			isWater = false;
			if (cubeList [cubeList.Count - 1].rowType == cubeTypes.grass) {
				if (cubeList [cubeList.Count - 2].rowType == cubeTypes.grass && cubeList [cubeList.Count - 3].rowType == cubeTypes.grass) {
					isWater = Random.value < waterDificultyOverPlayTime.Evaluate (lastFarZ) ? true : false;
				}
			} else if (cubeList [cubeList.Count - 1].rowType == cubeTypes.water) {
				isWater = Random.value < 0.6f;
			}

		} else {
			isRail = Random.value < railsDificultyOverPlayTime.Evaluate (lastFarZ) ? true : false;
		}

		float waterVel = 0.0f;
		int dir = 1;

		// Water takes precedence over rail when both rolls succeed.
		if (!start) {
			if (isWater) {

				// Consecutive water rows alternate direction; otherwise the direction is a coin
				// flip.
				if (beforeType == cubeTypes.water) {

					dir = beforeDir > 0 ? -1 : 1;

				} else {
					dir = Random.value > 0.5f ? -1 : 1;
				}

				rowType = cubeTypes.water;
				// Speed is drawn between c + 0.3 and c + 0.7, where c is the trunk curve at
				// lastFarZ. Example: c = 0.5 gives 0.8 to 1.2.
				waterVel = Random.Range (0.3f + trunksVelocityOverPlayTime.Evaluate (lastFarZ), trunksVelocityOverPlayTime.Evaluate (lastFarZ) + 0.7f);
			}

			else if (isRail) {

				// Jurassic rails keep the last planned direction; elsewhere a rail after a rail
				// flips with a 70% chance, and otherwise the direction is a coin flip.
				if (TerrainsManager.instance.currentClima == TerrainsManager.climaTypes.jurassic) {
					dir = (int)beforeDir;

				} else if (beforeType == cubeTypes.rail && Random.value > 0.3f) {
					dir = beforeDir > 0 ? -1 : 1;

				} else {
					dir = Random.value > 0.5f ? -1 : 1;
				}

				rowType = cubeTypes.rail;
			}


		} else {
			isWater = false;
			isRail = false;
		}

		rowInfo.direction = dir;
		rowInfo.rowType = rowType;

		// Updated on every call, including start rows, so the next row compares against this one.
		beforeDir = dir;
		beforeType = rowType;

		int railObsCont = 0;
		int railObsPos = Random.Range (1, 4);
		int railObsRnd = 0;
		// The clima switches only after two water rows, on a non-water row, with no active
		// mission, and only when the next clima differs. When it switches to futuristic, water
		// rows among the last three get their trunk creators converted.
		if (cubeList.Count > 5 && !TaskController.instance.hasMission) {
			if (!isWater && cubeList [cubeList.Count - 1].rowType == cubeTypes.water && cubeList [cubeList.Count - 2].rowType == cubeTypes.water && TerrainsManager.instance.currentClima != TerrainsManager.instance.nextClima) {
				
				TerrainsManager.instance.OnClimaChange ();

				if (TerrainsManager.instance.currentClima == TerrainsManager.climaTypes.futuristic) {
					for (int i = 1; i < 4; i++) {
						if (cubeList [cubeList.Count - i].rowType == cubeTypes.water) {
							cubeList [cubeList.Count - i].tc.ConvertToFuturistic ();
						}
					}
				}
			}
		}

		// Read after any switch, so this row already belongs to the new clima.
		rowInfo.climaType = TerrainsManager.instance.currentClima;

		for (int i = 0; i < maxRowLength; i++) {
			bool placeObstacle = false;
			bool placeDetail = false;

			// Only grass rows get obstacles or details. In start rows, files 0 to 2 are filled
			// with obstacles and files 3 to 10 stay empty.
			if (rowType == cubeTypes.grass) {
				if (start && file < 11) {
					if (file < 3) {
						placeObstacle = true;
					} else {
						placeObstacle = false;
					}
				} else {
					placeObstacle = Random.value < treesPercent ? true : false;
					if (placeObstacle) {
						// In desierto, 30% of successful tree rolls are dropped. Example:
						// treesPercent 0.2 gives an effective 0.14.
						if (rowInfo.climaType == TerrainsManager.climaTypes.desierto && Random.value < 0.3f) {
							placeObstacle = false;
						}
					} else {
						placeDetail = Random.value < groundDetailsPercent ? true : false;
					}
				}
			}

			CubeInfo cubeInfo = new CubeInfo (rowType);

			// The same waterVel is written on every pass, and each cube's velocity copies it; it
			// is 0 for non-water rows.
			rowInfo.waterVel = waterVel;

			cubeInfo.velocity =  waterVel;
			cubeInfo.hasObstacle = placeObstacle;
			cubeInfo.hasDetail = placeDetail;

			rowInfo.cubesInfo.Add (cubeInfo);
		}
		return rowInfo;
	}
}
