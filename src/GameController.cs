using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Analytics;

/// <summary>
/// The run: waiting for the first move, playing, finished. Ends it, shows the finish and starts the next.
/// </summary>
public class GameController : MonoBehaviour {

	public enum GameState { WaitingToStart, Playing, Finished }

	public static GameController instance;

	public GameState gState;
	public bool canMove;
	public int totalPlayTimes;

	// The skin chosen before a skin challenge put its own skin on the player.
	public SpritesType currentType;
	public MarketItemInfo selectedSkinInfo;
	public SkinEditedInfo selectedEditedSkinInfo;

	public GameObject loadingPanel;
	public float finishDelay = 1;
	public int diamondCageValue = 10;
	public string otherGamePackage;

	Vector3 cameraStartPosition;

	void Awake () {
		instance = this;
		gState = GameState.WaitingToStart;
		totalPlayTimes = PlayerPrefs.GetInt ("PlaysTotalCount", 0);
	}

	void Start () {
		cameraStartPosition = Camera.main.transform.position;
	}

	/// <summary>
	/// TerrainBuilder hides the loading when the base rows are built; the player is then set on them.
	/// </summary>
	public void ShowLoading (bool show) {
		loadingPanel.SetActive (show);
		if (!show)
			CrossyController.instance.ResetPlayer ();
	}

	public void StartMoving () {
		if (gState != GameState.WaitingToStart)
			return;

		gState = GameState.Playing;
		canMove = true;
		totalPlayTimes++;
		PlayerPrefs.SetInt ("PlaysTotalCount", totalPlayTimes);

		TerrainBuilder.instance.StartGame ();
		MenuManager.instance.ShowMenu (-1);
		NGUITools.SetActive (EveryPlayController.instance.recordButton, false);
		PauseController.instance.ShowPause (true);
		MissionsManager.instance.ShowQuestBar ();
		UnlockCharacterController.instance.Reset ();
		ShinigamiController.instance.StartShinigami ();
	}

	public void OnLost () {
		OnLost (DieType.Other);
	}

	public void OnLost (DieType dieType) {
		if (!EndRun ())
			return;

		CrossyController.instance.mState = CrossyController.CrossyControllerState.Dead;
		TaskController.instance.OnLost ();
		Analytics.CustomEvent ("Lost", new Dictionary<string, object> {
			{ "dieType", dieType.ToString () },
			{ "score", ScoreManager.instance.currentScore }
		});

		// An online match goes on until its time is up; the online manager shows its finish.
		if (VariablesGenerales.gameType == GameType.OnlineChallenge) {
			OnlineManager.instance.yourPlayer.died = true;
			return;
		}
		Invoke ("ShowFinish", finishDelay);
	}

	/// <summary>
	/// A task or skin challenge was done: the run ends won, and TaskController hands out the present.
	/// </summary>
	public void OnTaskCompleted () {
		if (EndRun ())
			ShowFinishWindow (true);
	}

	bool EndRun () {
		if (gState != GameState.Playing)
			return false;

		gState = GameState.Finished;
		canMove = false;
		CrossyController.instance.StopPlayer ();
		ScoreManager.instance.NewScore ();
		return true;
	}

	void ShowFinish () {
		FinishController.instance.OnFinish ();
		ShowFinishWindow (false);
	}

	void ShowFinishWindow (bool won) {
		if (VariablesGenerales.gameType == GameType.SkinChallenge)
			FinishWindow.instance.OnSkinChallengeFinished (won);
		else
			FinishWindow.instance.OnFinishRecordMode ();
	}

	public void OnShownFinishBanners () {
		PlayerPrefs.Save ();
	}

	public void OnRestartGame () {
		FinishWindow.instance.OnHideWindow ();
		InitScene ();
	}

	/// <summary>
	/// Back to waiting: camera, clima and terrain as at the start, the player on its start cube, score 0.
	/// </summary>
	public void InitScene () {
		CancelInvoke ("ShowFinish");
		ShowLoading (true);
		gState = GameState.WaitingToStart;
		canMove = false;
		CrossyController.instance.StopPlayer ();

		Camera.main.transform.position = cameraStartPosition;
		CameraController.instance.currentPosition = cameraStartPosition.z;
		CameraController.instance.cameraEnabled = true;

		ScoreManager.instance.bestScoreDone = false;
		TerrainsManager.instance.OnStartGame ();
		TerrainBuilder.instance.ResetTerrain ();

		MissionsManager.instance.ResetMission ();
		MissionsManager.instance.HideQuestBar ();
		PauseController.instance.ShowPause (false);
		EveryPlayController.instance.OnRestart ();
		UnlockCharacterController.instance.CheckUnlockKepler ();
	}

	public void OnTakenDiamonds () {
		VirtualCurrency.instance.OnAddCurrency (1);
		TaskController.instance.takenDiamonds++;
		UnlockCharacterController.instance.CheckDiamonds ();
	}

	public void OnTakenDiamondCage () {
		VirtualCurrency.instance.OnAddCurrency (diamondCageValue);
		TaskController.instance.takenDiamonds += diamondCageValue;
	}

	/// <summary>
	/// Asks the device's package manager whether the other game can be launched.
	/// </summary>
	public bool CheckMHInstalled () {
		AndroidJavaClass unityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject> ("currentActivity");
		AndroidJavaObject packageManager = activity.Call<AndroidJavaObject> ("getPackageManager");
		return packageManager.Call<AndroidJavaObject> ("getLaunchIntentForPackage", otherGamePackage) != null;
	}
}
