using UnityEngine;

/// <summary>
/// A dinosaur (or the liebre leading the herd) of a stampede; it runs facing its way.
/// </summary>
public class DinosaurBehaviour : VehicleBehaviour {

	public override void SetValues (int dir, float vel) {
		base.SetValues (dir, vel);
		transform.eulerAngles = new Vector3 (0, 90 * dir, 0);
	}
}
