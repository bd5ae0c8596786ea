/*
 * Lets a locked character be unlocked by collecting apples that sometimes appear on a tree during
 * play. Another component reports each eligible tree. After a short delay, the apples attach to
 * that tree, and they are removed again after a timeout. A trigger on the apples reports the
 * player's touch, which marks the character found.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShinigamiController : MonoBehaviour 
{
	public static ShinigamiController instance;
	public GameObject appleObject;
	public enum states {inCube, waitingToAppear}
	public states state;
	public CubeObjectInfo coi;
	/// <summary>
	/// Starts true, so apples cannot appear until StartShinigami reads the real unlock state.
	/// </summary>
	bool hasShinigami = true;
	public int shinigamiID = 104;

	void Awake()
	{
		instance = this;
	}

	public void StartShinigami()
	{
		hasShinigami = MarketController.instance.items[shinigamiID].unlocked;
		ResetShinigami();
	}
	
	void ResetShinigami()
	{
		StopCoroutine("SetApples");
		appleObject.transform.FindChild("Apples").GetComponent<Animation>().Stop();
		appleObject.transform.parent = null;
		appleObject.SetActive(false);
		state = states.waitingToAppear;
		UnlockHelperManager.instance.FinishMessage();
	}

	public void OnShinigamiFound()
	{
		hasShinigami = true;
		appleObject.SetActive(false);
		UnlockHelperManager.instance.FinishMessage();
		UnlockCharacterController.instance.CheckUnlockSlender(shinigamiID);
		ResetShinigami();
	}

	public void OnAvailableTree(GameObject tree)
	{
		// Besides the other gates, returning when Random.value <= 0.6 gives each eligible tree
		// about a 40% chance.
		if(hasShinigami || state != states.waitingToAppear || GameController.instance.gState != GameController.GameState.Playing || CrossyController.instance.forwardDistance <= 100 || Random.value <= 0.6f)
			return;
		StartCoroutine("SetApples",tree);
		// Set at once, so other trees are rejected during the 0.3-second delay.
		state = states.inCube;
	}

	IEnumerator SetApples(GameObject tree)
	{
		yield return new WaitForSeconds(0.3f);
		appleObject.SetActive(true);
		appleObject.transform.position = tree.transform.position;
		appleObject.transform.parent = tree.transform;
		appleObject.transform.FindChild("Apples").GetComponent<Animation>().Play();
		UnlockHelperManager.instance.SetUnlockMessage(appleObject.transform,"Ñam ñam...");
		yield return new WaitForSeconds(5.5f);
		// Reached only if the apples are not collected first, because OnShinigamiFound's reset
		// stops this coroutine.
		ResetShinigami();
	}
}

public class ShinigamiTrigger : MonoBehaviour 
{
	void OnTriggerEnter(Collider col)
	{
		if(col.tag != "Player")
			return;
		AudioManager.instance.PlayClip("Effects","diamond");
		ShinigamiController.instance.OnShinigamiFound();
	}
}
