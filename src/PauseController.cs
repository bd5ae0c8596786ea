/*
 * Toggles pause during play. Pausing freezes timeScale, lowers the music and fades in the panel
 * background; resuming reverses these and hides the panel shortly after.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PauseController : MonoBehaviour {


	public static PauseController instance;

	public GameObject panel;
	public bool onPause;
	public Button button;
	public Image background;

	void Awake()
	{
		instance = this;
	}

	public void ShowPause(bool set)
	{
		button.gameObject.SetActive(set);
	}

	public void OnPauseButton()
	{
		// Pause toggles only in the Playing state; in any other state the button does nothing.
		if (GameController.instance.gState != GameController.GameState.Playing)
			return ;
		
		onPause = !onPause;

		if (onPause)
		{

			MusicManager.instance.DowngradeVolume();

			Time.timeScale = 0f;
			panel.SetActive(true);
			GoogleAnalyticsV4.instance.LogScreen("Pause");
			background.GetComponent<CanvasRenderer>().SetAlpha(0f);
			background.CrossFadeAlpha(0.8f,0.3f,true);

		}
		else
		{
			MusicManager.instance.UpgradeVolume();

			background.CrossFadeAlpha(0f,0.3f,true);

			Time.timeScale = 1f;
			// Invoke runs in scaled time, so timeScale is restored first. The 0.2 second wait lets
			// most of the 0.3 second fade play before the panel is hidden.
			Invoke("Continue",0.2f);
		}
	}

	public void Continue()
	{
		GoogleAnalyticsV4.instance.LogScreen("GamePlay");
		panel.SetActive(false);
	}

}
