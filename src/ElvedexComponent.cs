using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// On skin 43: every metersPerCat meters of the run a cat joins the line behind the player, each
/// cat following the one ahead of it. RemoveCats clears the line when the terrain is reset.
/// </summary>
public class ElvedexComponent : MonoBehaviour {

	public GameObject catPrefab;
	public int metersPerCat = 10;
	public float catSpeed = 6f;
	public float catSpacing = 0.7f;

	List<GameObject> cats = new List<GameObject> ();

	void Update(){
		if (GameController.instance.gState != GameController.GameState.Playing) {
			return;
		}

		if (CrossyController.instance.maxForwardDistance >= (cats.Count + 1) * metersPerCat) {
			Vector3 last = cats.Count > 0 ? cats [cats.Count - 1].transform.position : transform.position;
			cats.Add (Instantiate (catPrefab, last, Quaternion.identity));
		}

		Vector3 ahead = transform.position;
		foreach (GameObject cat in cats) {
			if (Vector3.Distance (cat.transform.position, ahead) > catSpacing) {
				cat.transform.position = Vector3.MoveTowards (cat.transform.position, ahead, catSpeed * Time.deltaTime);
			}
			ahead = cat.transform.position;
		}
	}

	void OnDestroy(){
		RemoveCats ();
	}

	public void RemoveCats(){
		foreach (GameObject cat in cats) {
			Destroy (cat);
		}
		cats.Clear ();
	}
}
