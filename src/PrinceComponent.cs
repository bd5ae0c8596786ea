using UnityEngine;
using System.Collections;

/// <summary>
/// A power that draws a sword for a while: the sword's trigger (tag "espada") cuts the obstacles,
/// catapults and cars it touches.
/// </summary>
public class PrinceComponent : ControlledHabilitie
{
	public bool attacking;
	public float powerDuration;
	public GameObject espada;

	public override void ResetPower()
	{
		attacking = false;
		espada.SetActive(false);
		StopAllCoroutines();
		GetComponent<Animation>().Play("idle");
	}

	public IEnumerator ExecuteKame()
	{
		attacking = true;
		espada.SetActive(true);
		GetComponent<Animation>().Play("attacking");
		AudioManager.instance.PlayClip("Characters", "sword");
		yield return new WaitForSeconds(powerDuration);
		OnFinishedPower();
		ResetPower();
	}
}
