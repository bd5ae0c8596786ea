using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Places the quest items of a pick-up quest on new rows and keeps those on the board. Also holds
/// the counter shown over the player when quest progress is made.
/// </summary>
public class PickUpsManager : MonoBehaviour {

	public static PickUpsManager instance;

	public GameObject takeDiamondUI;
	public Animation takeDiamondAnim;

	public float questItemProbability = 0.1f;

	public List<GameObject> currentPickUps = new List<GameObject> ();

	void Awake () {
		instance = this;
	}

	public void OnNewLineCreated (RowCubeInfo row) {
		// Items that left with their row are back in the pool.
		currentPickUps.RemoveAll (p => !p.activeSelf);

		if (VariablesGenerales.gameType != GameType.Normal || MissionsManager.instance.currentMissionData.type != HistoryQuestType.PICK_UP
			|| MissionsManager.instance.CheckMissionCompleted () || Random.value >= questItemProbability)
			return;

		List<CubeObjectInfo> freeCubes = row.rowCubesList.FindAll (c => c.cubeType == TerrainBuilder.cubeTypes.grass && DiamondsController.instance.CanHold (c));
		if (freeCubes.Count > 0) {
			currentPickUps.Add (DiamondsController.instance.PlaceOn ("questItem", freeCubes [Random.Range (0, freeCubes.Count)]).gameObject);
		}
	}

	public void OnRemovePickUp (GameObject pickUp) {
		currentPickUps.Remove (pickUp);
	}

	public void HideTakenDiamondUI () {
		takeDiamondUI.SetActive (false);
	}
}
