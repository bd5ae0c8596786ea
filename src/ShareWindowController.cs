using UnityEngine;
using System.Collections;

public class ShareWindowController : MonoBehaviour {

	public static ShareWindowController instance;

	void Awake(){
		instance = this;
	}

	// Captures the screen at the end of the frame into the finish panel's photo.
	public IEnumerator PrepareCapture(){
		yield return new WaitForEndOfFrame();
		Texture2D capture = new Texture2D(Screen.width, Screen.height);
		capture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
		capture.Apply();
		FinishController.instance.picTex.mainTexture = capture;
	}

}
