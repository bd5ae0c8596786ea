/*
 * Eases the camera's z toward a target that callers advance one unit at a time, using a coroutine
 * that runs every frame from Start.
 */
using UnityEngine;
using System.Collections;

public class CameraController : MonoBehaviour {

	public static CameraController instance;

	public float currentPosition;
	public float cameraSpeed = 1f;
	public bool cameraEnabled = true;

	// Use this for initialization
	void Awake () 
	{
		instance = this;	
	}

	void Start ()
	{
		currentPosition = transform.position.z;
		StartCoroutine("MoveCamera");
	}

	public void UpdateCameraPosition()
	{
		currentPosition += 1f;
	}

	public IEnumerator MoveCamera()
	{

		while(true)
		{
			if (!cameraEnabled) { yield return null; continue; }
			// Lerp by deltaTime times cameraSpeed closes a fraction of the remaining gap each
			// frame: a gap of 1, speed 1 and deltaTime 0.02 moves the camera 0.02.
			float posZ = Mathf.Lerp(transform.position.z, currentPosition, Time.deltaTime * cameraSpeed); 
			transform.position = new Vector3 (transform.position.x, transform.position.y, posZ); 
			yield return null;
		}
	}

}
