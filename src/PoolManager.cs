/*
 * Spawn finds or lazily creates the list for a name and hands out the first inactive item in it.
 * Only when none is free does it instantiate the prefab with that name, throwing
 * KeyNotFoundException if there is no such prefab. Items become free again through
 * PoolItem.Recycle, which deactivates them and puts them back under this object. RecicleAll does
 * that for every active item of every pool.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pools of the scene's prefabs, one per prefab name. A pool that runs dry instantiates another
/// copy. Pooled items rest inactive under this object.
/// </summary>
public class PoolManager : MonoBehaviour {

	public static PoolManager instance;

	public List<GameObject> prefabs;

	Dictionary<string, List<PoolItem>> pools = new Dictionary<string, List<PoolItem>> ();

	void Awake () {
		instance = this;
	}

	public static PoolItem Spawn (string name) {
		List<PoolItem> pool;
		if (!instance.pools.TryGetValue (name, out pool)) {
			pool = new List<PoolItem> ();
			instance.pools.Add (name, pool);
		}

		// Inactive means free, so an item is reused only after it has been recycled.
		PoolItem item = pool.Find (p => !p.gameObject.activeSelf);
		if (item == null) {
			GameObject prefab = instance.prefabs.Find (p => p.name == name);
			if (prefab == null)
				throw new KeyNotFoundException ("No pool prefab named " + name);

			GameObject go = Instantiate (prefab);
			go.name = name;
			item = go.GetComponent<PoolItem> ();
			item.trans.parent = instance.transform;
			pool.Add (item);
		}

		item.gameObject.SetActive (true);
		return item;
	}

	public static PoolItem Spawn (string name, Vector3 position) {
		PoolItem item = Spawn (name);
		item.trans.position = position;
		return item;
	}

	public static void RecicleAll () {
		foreach (List<PoolItem> pool in instance.pools.Values) {
			foreach (PoolItem item in pool) {
				// Checked per item because a parent's Recycle already returned its pooled
				// children, which are then inactive and skipped.
				if (item.gameObject.activeSelf)
					item.Recycle ();
			}
		}
	}
}
