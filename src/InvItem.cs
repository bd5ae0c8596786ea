/*
 * Inventory entry: an id plus the equipped flag that DiamondRobotDataManager saves.
 */
using UnityEngine;

public class InvItem {

	public string id;
	public bool equipped;

}
