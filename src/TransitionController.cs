/*
 * Fades a full-screen image to opaque and back. FadeOut stops any running FadeRoutine by name and
 * starts it again by name, so a second call restarts the fade. The routine cross-fades alpha to 1
 * over time seconds, back to 0 over the same time, then hides the image.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class TransitionController : MonoBehaviour {

	public static TransitionController instance;
	public Image fadeImage;

	void Awake(){
		instance = this;
	}

	void Start(){
		fadeImage.canvasRenderer.SetAlpha(0f);
		fadeImage.gameObject.SetActive(false);
	}

	// Darkens the screen over time, then clears it again over the same time.
	public void FadeOut(float time){
		StopCoroutine("FadeRoutine");
		StartCoroutine("FadeRoutine", time);
	}

	public IEnumerator FadeRoutine(float time){
		fadeImage.gameObject.SetActive(true);
		fadeImage.CrossFadeAlpha(1f, time, true);
		yield return new WaitForSeconds(time);
		fadeImage.CrossFadeAlpha(0f, time, true);
		yield return new WaitForSeconds(time);
		fadeImage.gameObject.SetActive(false);
	}

}
