using UnityEngine;

public class PoolItem : MonoBehaviour {

	public Transform trans {
		get { return transform; }
	}

	/// <summary>
	/// Back to its pool: inactive under the PoolManager. Pooled items below it (a diamond on a
	/// cube, a zombie on a log) go back to their own pools first, so they never come back with it.
	/// </summary>
	public void Recycle () {
		foreach (PoolItem child in GetComponentsInChildren<PoolItem> (true)) {
			if (child != this && child.gameObject.activeSelf)
				child.Recycle ();
		}

		gameObject.SetActive (false);
		trans.parent = PoolManager.instance.transform;
	}
}
