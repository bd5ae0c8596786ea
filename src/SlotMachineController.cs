using UnityEngine;

/// <summary>
/// Picks the task of a Challenge run before its first hop (type and level at random) and starts it
/// with the run; a skin challenge run starts the challenge of the video's skin instead.
/// </summary>
public class SlotMachineController : MonoBehaviour {

	public static SlotMachineController instance;

	public enum missionTypes {
		meters,
		time,
		diamonds,
		creepers
	}

	// One entry per level; the level's reward value sets the present's diamonds.
	public int[] metersTargets = { 50, 100, 150 };
	public int[] timeTargets = { 30, 60, 90 };
	public int[] diamondsTargets = { 3, 6, 10 };
	public int[] creepersTargets = { 1, 2, 4 };
	public int[] rewardValues = { 30, 50, 80 };

	bool missionStarted;

	void Awake(){
		instance = this;
	}

	void Update(){
		TaskController tc = TaskController.instance;
		if(GameController.instance.gState==GameController.GameState.WaitingToStart){
			if(VariablesGenerales.gameType==GameType.Challenge && !tc.hasMission){
				PickMission();
			}else if(VariablesGenerales.gameType==GameType.SkinChallenge && !tc.inChallengue){
				tc.inChallengue = true;
				tc.StartChallengue();
				MissionsManager.instance.StartSkinChallenge(tc.metersTarget-1);
			}
		}else if(GameController.instance.gState==GameController.GameState.Playing && tc.hasMission && !missionStarted){
			missionStarted = true;
			tc.StartMission();
		}
	}

	public void PickMission(){
		TaskController tc = TaskController.instance;
		int level = Random.Range(0, rewardValues.Length);
		tc.currentMission = (missionTypes)Random.Range(0, 4);
		tc.metersTarget = metersTargets[level];
		tc.timeTarget = timeTargets[level];
		tc.diamondsTarget = diamondsTargets[level];
		tc.creepersTarget = creepersTargets[level];
		tc.totalRewardValue = rewardValues[level];
		missionStarted = false;
		AudioManager.instance.PlayClip("hud", "slotDecided");
		tc.ShowMission();
	}

}
