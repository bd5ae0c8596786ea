using UnityEngine;

/// <summary>
/// Trees on a mountain piece, shown only beside jurassic rows.
/// </summary>
public class JurassicTreeComponent : MonoBehaviour {

	public GameObject[] trees;

	public void SetTrees (bool set) {
		foreach (GameObject tree in trees) {
			tree.SetActive (set);
		}
	}
}
