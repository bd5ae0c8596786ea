/*
 * Banner shown while an opponent is being looked for. Showing it hides the button and fades the
 * music to the finding track. ShowCancelButton shows the button disabled and makes it clickable
 * after five seconds.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class FindingOpponentBanner : BannerBase {

    public FindingOpponentBanner()
    {

    }
	public override void OnShow (VerticalLayoutGroup vlg)
	{
		button.SetActive (false);
		base.OnShow (vlg);

		// All running MusicManager coroutines are stopped before the finding fade starts.
		MusicManager.instance.StopAllCoroutines ();
		StartCoroutine (MusicManager.instance.DoFadeToFinding (false));
	}

	public void EnableButton ()
	{
		button.GetComponent<Button>().interactable = true;
	}

	public override void OnHide ()
	{
		// Cancelling keeps a pending enable from changing the button after the banner is hidden.
		CancelInvoke ("EnableButton");
		base.OnHide ();
	}

	public void ShowCancelButton ()
	{ 
		button.GetComponent<Button> ().interactable = false; 
		// A second call restarts the five-second wait instead of scheduling a second enable.
		CancelInvoke ("EnableButton");
		Invoke ("EnableButton", 5); 
		button.SetActive(true);
	}

}
