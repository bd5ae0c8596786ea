/*
 * A finish-screen panel that offers a reward for watching a Unity Ads rewarded video. Showing the
 * panel runs ConfigWidget, which prepares the reward for its bonusType. ShowVideo plays the ad,
 * and HandleShowResult routes the outcome. A finished ad sets videoSeen, records analytics and
 * counters, grants the reward, and closes every other unwatched video widget on screen. A skipped
 * or failed ad closes all unwatched ones, this one included.
 */
using UnityEngine;
using System.Collections.Generic;

using UnityEngine.Advertisements;
using UnityEngine.Analytics;

public class VideoWidget : WidgetBehaviour {

	public BonusType bonusType;

	public UILabel text;

	public GameObject rewardParent;
	public UILabel rewardText;
	public int giveCoins;

	public Transform skinParent;
	public GameObject currentWidgetSkin;

	public GameObject videoButton;

	public bool videoSeen;

	public enum BonusType {
		FreeCoins,
		Challenge,
		WinSkin
	}

	private void HandleShowResult (ShowResult result) {
		
		switch (result)
		{
		case ShowResult.Finished:
			Debug.Log ("The ad was successfully shown.");
			OnVideoWatched ();
			break;
		case ShowResult.Skipped:
			CloseVideoWidgets();
			Debug.Log ("The ad was skipped before reaching the end.");
			break;
		case ShowResult.Failed:
			CloseVideoWidgets();
			Debug.LogError ("The ad failed to be shown.");
			break;
		}

	}

	public void CloseVideoWidgets(){

		foreach (WidgetBehaviour w in FinishController.instance.currentWidgets) {
			// Walks FinishController.instance.currentWidgets and closes only widgets that carry a
			// VideoWidget whose videoSeen is false.
			if (  w.GetComponent<VideoWidget> () && !w.GetComponent<VideoWidget>().videoSeen ) 
				w.CloseWidget ();
		}

	}

	public override void ShowWidget ()
	{
		// videoSeen is cleared in both overloads.
		videoSeen = false;
		// Unlike the positioned overload, this one does not restore the button, label and reward
		// display.
		ConfigWidget ();
		base.ShowWidget ();
	}

	public override void ShowWidget (WidgetPosition wPosition)
	{
		videoSeen = false;
		// Restores the button and label, and hides the reward display, which a previous FreeCoins
		// reward may have changed.
		NGUITools.SetActive (videoButton, true);
		NGUITools.SetActive (text.gameObject, true);
		NGUITools.SetActive (rewardParent, false);
		ConfigWidget ();
		base.ShowWidget (wPosition);
	}

	public override void CloseWidget ()
	{

		base.CloseWidget ();
	}

	public override bool MayShow ()
	{
		return false;
	}

	public override bool MayClose ()
	{
		return base.MayClose ();
	}

	public void ShowVideo(){

		// Nothing happens unless the video type is unity and the rewardedVideoZone placement is
		// ready; the result arrives later through HandleShowResult.
		if ( FinishController.instance.curVideoType == FinishController.videoType.unity ) {
			if (Advertisement.IsReady ("rewardedVideoZone")) {
				var options = new ShowOptions { resultCallback = HandleShowResult };
				Advertisement.Show ("rewardedVideoZone", options);
			}
		} 

	}

	public void ConfigWidget(){

		switch (bonusType) {
		case BonusType.FreeCoins:

			// Integer Random.Range excludes 45, so the reward is 15 to 44 coins. It is fixed here,
			// so the later reward and the analytics event report the same amount.
			giveCoins = Random.Range (15, 45);

			break;
		case BonusType.Challenge:
			
			break;
		case BonusType.WinSkin:

			int index = 0;
			MarketItemInfo selectedItem = null;

			do {
				// Draws random items until one is locked and can be bought, then stores it as the
				// challenge item and shows its preview.
				index = Random.Range (0, MarketController.instance.items.Count);
				selectedItem = MarketController.instance.items [index];

			} while ( selectedItem.unlocked || !selectedItem.canBuy );

			TaskController.instance.currentItemChallengue = selectedItem;
			CreateCharacter ( selectedItem.id );

			break;
		}

	}

	public void CreateCharacter( int id ){

		// Stores the player's current selection in GameController, and the challenge id in
		// VariablesGenerales, before building the preview.
		GameController.instance.currentType = MarketController.instance.selectedType;
		VariablesGenerales.skinChallengeID = id;

		if ( MarketController.instance.selectedType == SpritesType.Normal) {

			GameController.instance.selectedSkinInfo = MarketController.instance.selectedItem;

		} else {

			GameController.instance.selectedEditedSkinInfo = MarketController.instance.selectedEditedItem;

		}

		if (currentWidgetSkin != null) {

			Destroy (currentWidgetSkin); 

		}

		currentWidgetSkin = Instantiate (MarketController.instance.items [id].characterPrefab);

		// Restored after reparenting, because assigning transform.parent keeps the world scale and
		// would change localScale.
		Vector3 prefabScale = currentWidgetSkin.transform.localScale;

		currentWidgetSkin.transform.parent = skinParent;
		currentWidgetSkin.transform.localPosition = Vector3.zero;
		currentWidgetSkin.transform.localScale = prefabScale;
		currentWidgetSkin.transform.localRotation = Quaternion.identity;

		if ( currentWidgetSkin.GetComponent<CharacterInformation> ().hasAnim )
			currentWidgetSkin.GetComponent<Animation> ().Play ();

		Renderer[] renderers = currentWidgetSkin.GetComponentsInChildren<Renderer> ();

		foreach (Renderer r in renderers) {

			// Particle renderers keep their own materials; every other renderer moves to layer 5
			// and gets the unlockMaterial with colorShader.
			if(!r.gameObject.GetComponent<ParticleSystem>() ){

				r.gameObject.layer = 5;
				r.material = MarketController.instance.items [id].unlockMaterial;
				r.material.shader = MarketController.instance.colorShader;

			}

		}

	}

	public void OnVideoWatched(){

		// Set first, so the CloseVideoWidgets call at the end leaves this widget open.
		videoSeen = true;

		Analytics.CustomEvent ("videoWatched", new Dictionary<string, object> {
			{ "Score", ScoreManager.instance.currentScore },
			{ "CoinCount", giveCoins }
		});

		VariablesGenerales.watchedVideos++;
		// The PlayerPrefs total persists and is read back for the tag, while watchedVideos counts
		// the current session only.
		PlayerPrefs.SetInt ("WatchedVideosTotalCount", PlayerPrefs.GetInt ("WatchedVideosTotalCount", 0) + 1);

		OneSignal.SendTag ("TotalWatchedVideoCount", PlayerPrefs.GetInt ("WatchedVideosTotalCount", 0).ToString ());
		OneSignal.SendTag ("LastSessionWatchedVideoCount", VariablesGenerales.watchedVideos.ToString ());

		RewardByType ();

		CloseVideoWidgets ();

	}

	/// <summary>
	/// Every case notifies ForcedVideoAdsController. FreeCoins adds the coins, swaps the button for
	/// the amount, and keeps the widget open. Challenge and WinSkin restart the run, set the game
	/// type, and close the widget themselves.
	/// </summary>
	public void RewardByType(){

		switch ( bonusType ) {
		case BonusType.FreeCoins:

			ForcedVideoAdsController.instance.OnVideoShown ();

			VirtualCurrency.instance.OnAddCurrency (giveCoins);

			NGUITools.SetActive(videoButton, false);
			NGUITools.SetActive (text.gameObject, false);
			NGUITools.SetActive( rewardParent.gameObject, true );

			rewardText.text = giveCoins.ToString ();

			break;
		case BonusType.Challenge:
			
			ForcedVideoAdsController.instance.OnVideoShown ();
			FinishController.instance.OnRestart ();
			VariablesGenerales.gameType = GameType.Challenge;

			CloseWidget ();

			break;
		case BonusType.WinSkin:
			
			ForcedVideoAdsController.instance.OnVideoShown ();
			FinishController.instance.OnRestart ();
			VariablesGenerales.gameType = GameType.SkinChallenge;

			CloseWidget ();

			break;
		}

	}

}
