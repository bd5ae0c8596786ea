using UnityEngine;

/// <summary>
/// Drives along its row at a set speed and goes back to its pool once past the far end.
/// </summary>
public class VehicleBehaviour : MonoBehaviour {

	public int direction;
	public float velocity;

	public virtual void SetValues (int dir, float vel) {
		direction = dir;
		velocity = vel;
	}

	void Update () {
		transform.position += Vector3.right * direction * velocity * Time.deltaTime;

		// Creators spawn up to 4 units outside the row, so the same margin is allowed past the far end.
		if ((direction > 0 && transform.position.x > TerrainBuilder.instance.maxRowLength + 4) || (direction < 0 && transform.position.x < -5)) {
			GetComponent<PoolItem> ().Recycle ();
		}
	}
}
