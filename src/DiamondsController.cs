using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Puts diamonds, and now and then a diamond cage, on free grass or rail cubes of new rows and
/// on cubes that grow back. They sit on the cube, so they leave with its row.
/// </summary>
public class DiamondsController : MonoBehaviour {

	public static DiamondsController instance;

	public float diamondProbability = 0.1f;
	public float cageProbability = 0.02f;
	public float grownCubeProbability = 0.05f;

	void Awake () {
		instance = this;
	}

	public void OnNewLineCreated (RowCubeInfo row) {
		List<CubeObjectInfo> freeCubes = row.rowCubesList.FindAll (c => CanHold (c));
		if (freeCubes.Count > 0) {
			float roll = Random.value;
			if (roll < cageProbability) {
				PlaceOn ("diamondCage", freeCubes [Random.Range (0, freeCubes.Count)]);
			} else if (roll < cageProbability + diamondProbability) {
				PlaceOn ("diamond", freeCubes [Random.Range (0, freeCubes.Count)]);
			}
		}

		PickUpsManager.instance.OnNewLineCreated (row);
	}

	public void OnNewCubeGrown (CubeObjectInfo cube) {
		if (CanHold (cube) && Random.value < grownCubeProbability) {
			PlaceOn ("diamond", cube);
		}
	}

	// Nothing pooled (a diamond, a cage, a quest item) may sit on the cube yet.
	public bool CanHold (CubeObjectInfo cube) {
		return (cube.cubeType == TerrainBuilder.cubeTypes.grass || cube.cubeType == TerrainBuilder.cubeTypes.rail)
			&& !cube.hasObstacle && !cube.hasDetail && cube.isFree && cube.GetComponentsInChildren<PoolItem> ().Length == 1;
	}

	public PoolItem PlaceOn (string poolName, CubeObjectInfo cube) {
		PoolItem item = PoolManager.Spawn (poolName);
		item.trans.parent = cube.transform;
		item.trans.position = cube.transform.position + Vector3.up * 0.5f;
		return item;
	}
}
