using UnityEngine;

/// <summary>
/// Scrolls the river texture along the row; a frozen river stands still.
/// </summary>
public class AnimateUVs : MonoBehaviour {

	public float scrollSpeed;
	public bool frozen;

	Vector2 offset;

	void Update () {
		if (frozen)
			return;

		offset.x = Mathf.Repeat (offset.x + scrollSpeed * Time.deltaTime, 1f);
		GetComponent<Renderer> ().material.mainTextureOffset = offset;
	}
}
