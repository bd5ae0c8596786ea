/*
 * Resets the object's world rotation to zero every frame, overriding any rotation from its parent.
 */
using UnityEngine;

public class FixRotation : MonoBehaviour
{

	public FixRotation() {
    }

	void Update () {
		transform.eulerAngles=new Vector3 (0,0,0);
	}
}
