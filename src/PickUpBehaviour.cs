using UnityEngine;

/// <summary>
/// Sits on child 0 of a pooled pick-up. Taking a quest item counts for the pick-up quest.
/// </summary>
public class PickUpBehaviour : MonoBehaviour {

	public PickUpType type;

	void OnTriggerEnter (Collider col) {
		if (col.tag != "Player")
			return;

		AudioManager.instance.PlayClip ("Effects", "diamond");
		transform.parent.GetComponent<PoolItem> ().Recycle ();
		PickUpsManager.instance.OnRemovePickUp (transform.parent.gameObject);

		if (type == PickUpType.QUEST_ITEM) {
			MissionsManager.instance.OnNewItemTaken ();
		}
	}
}
