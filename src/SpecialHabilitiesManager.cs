using UnityEngine;

/// <summary>
/// The HUD's power button: it comes with the first hop of a run whose character has a power, starts
/// that power and comes back when the power is over, until the run is lost.
/// </summary>
public class SpecialHabilitiesManager : MonoBehaviour
{
	public static SpecialHabilitiesManager instance;
	public GameObject powerButton;
	public bool powerEnabled;
	public bool usingPower;
	bool wasPlaying;

	void Awake()
	{
		instance = this;
	}

	void Update()
	{
		bool playing = GameController.instance.gState == GameController.GameState.Playing;
		if (playing && !wasPlaying)
		{
			// The plain base class is the component of a character without a power.
			ControlledHabilitie power = GetPower(CrossyController.instance);
			powerEnabled = power != null && power.GetType() != typeof(ControlledHabilitie);
			usingPower = false;
			powerButton.SetActive(powerEnabled);
		}
		wasPlaying = playing;
	}

	public ControlledHabilitie GetPower(CrossyController player)
	{
		return player.currentCharacter.GetComponent<ControlledHabilitie>();
	}

	public void OnClickPowerButton()
	{
		if (!powerEnabled || usingPower || GameController.instance.gState != GameController.GameState.Playing)
			return;
		usingPower = true;
		powerButton.SetActive(false);
		GetPower(CrossyController.instance).StartCoroutine("ExecuteKame");
	}

	public void OnFinishedPower()
	{
		usingPower = false;
		// The charge's scare ends with the power.
		CrossyController.instance.scaring = false;
		powerButton.SetActive(powerEnabled);
	}

	public void OnLost()
	{
		powerEnabled = false;
		usingPower = false;
		CrossyController.instance.scaring = false;
		powerButton.SetActive(false);
	}
}
