using UnityEngine;

public class ScoreManager : MonoBehaviour {

	public static ScoreManager instance;

	public UILabel scoreLabel;
	public UILabel bestScoreLabel;

	public int currentScore;
	public int bestScore;
	public bool bestScoreDone;

	void Awake () {
		instance = this;
		bestScore = PlayerPrefs.GetInt ("bestScore", 0);
	}

	void Start () {
		UpdateDistance (0);
	}

	public void UpdateDistance (int distance) {
		currentScore = distance;
		scoreLabel.text = currentScore.ToString ();
		bestScoreLabel.text = Mathf.Max (bestScore, currentScore).ToString ();
	}

	/// <summary>
	/// Saves the run's score when it beats the best. Stays true for the rest of the run once it did.
	/// </summary>
	public bool NewScore () {
		if (currentScore > bestScore) {
			bestScore = currentScore;
			PlayerPrefs.SetInt ("bestScore", bestScore);
			bestScoreDone = true;
		}
		return bestScoreDone;
	}
}
