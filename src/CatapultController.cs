using System.Collections;
using UnityEngine;

/// <summary>
/// A catapult spanning two cubes of a column (its TriggerCatapult on child 0 holds them). A player
/// standing on either is thrown forward some rows onto free grass; CrossyController.onCatapult
/// stays set until the rows flown over have been built, since TerrainBuilder scores each of them.
/// </summary>
public class CatapultController : MonoBehaviour {

	public int rowsToJump = 6;
	public float flightTime = 1f;
	public float flightHeight = 4f;

	void Update () {
		CrossyController player = CrossyController.instance;
		TriggerCatapult trigger = transform.GetChild (0).GetComponent<TriggerCatapult> ();

		if (player.onCatapult || GameController.instance.gState != GameController.GameState.Playing
			|| (player.currentBlockInfo != trigger.cube1 && player.currentBlockInfo != trigger.cube2))
			return;

		CubeObjectInfo target = FindLanding (player.currentBlockInfo);
		if (target != player.currentBlockInfo) {
			player.onCatapult = true;
			player.canswipe = false;
			// Run by the player, so the flight goes on when this catapult's row is recycled under it.
			player.StartCoroutine (Launch (target));
		}
	}

	IEnumerator Launch (CubeObjectInfo target) {
		CrossyController player = CrossyController.instance;

		// The camera first settles on the last hop, so only the flight's rows are counted below.
		while (CameraController.instance.currentPosition - Camera.main.transform.position.z > 1f)
			yield return null;

		int rows = target.z - player.currentBlockInfo.z;
		int firstRow = TerrainBuilder.instance.lastFarZ;

		AudioManager.instance.PlayClip ("Effects", "catapult");

		Vector3 start = player.transform.position;
		float timer = 0;
		int cameraSteps = 0;
		while (timer < flightTime) {
			timer += Time.deltaTime;
			float t = Mathf.Clamp01 (timer / flightTime);

			Vector3 pos = Vector3.Lerp (start, target.playerPosition, t);
			pos.y += Mathf.Sin (t * Mathf.PI) * flightHeight;
			player.transform.position = pos;

			for (; cameraSteps < (int)(t * rows); cameraSteps++)
				CameraController.instance.UpdateCameraPosition ();

			yield return null;
		}

		player.currentBlockInfo = target;

		// Waits for the camera to bring in one row per row flown (at most 3 s).
		float wait = 0;
		while (TerrainBuilder.instance.lastFarZ - firstRow < rows && wait < 3f) {
			wait += Time.deltaTime;
			yield return null;
		}

		player.onCatapult = false;
		player.canswipe = true;
	}

	/// <summary>
	/// Free grass rowsToJump rows ahead, nearest to the player's column; nearer rows if that row
	/// has none. With nothing free ahead it gives back the cube the player is on.
	/// </summary>
	CubeObjectInfo FindLanding (CubeObjectInfo from) {
		for (int file = Mathf.Min (from.fileIndexInList + rowsToJump, TerrainBuilder.instance.cubeList.Count - 1); file > from.fileIndexInList; file--) {
			CubeObjectInfo best = null;
			foreach (CubeObjectInfo cube in TerrainBuilder.instance.cubeList [file].rowCubesList) {
				if (cube.cubeType == TerrainBuilder.cubeTypes.grass && !cube.hasObstacle && cube.isFree
					&& (best == null || Mathf.Abs (cube.rowIndexInList - from.rowIndexInList) < Mathf.Abs (best.rowIndexInList - from.rowIndexInList))) {
					best = cube;
				}
			}
			if (best != null)
				return best;
		}
		return from;
	}
}
