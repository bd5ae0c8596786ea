using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GooglePlayGames;
using NorteNia;

/// <summary>
/// Singleton set in Awake. Holds the skins (items[id].id == id) and which one is selected, and
/// saves the unlocked flags and the selected skin in PlayerPrefs.
/// </summary>
public class MarketController : MonoBehaviour {

	public static MarketController instance;

	public enum skinTypes { normal, secret }

	public List<MarketItemInfo> items;
	public MarketItemInfo selectedItem;
	public SkinEditedInfo selectedEditedItem;
	public SpritesType selectedType;
	public Shader colorShader;
	public GameObject restorePurchasesPanel;
	public float restoreMessageTime = 1.5f;

	string[] skinAchievements = { GPGSIDs.achievement_unlock_5_skins, GPGSIDs.achievement_unlock_10_skins,
		GPGSIDs.achievement_unlock_20_skins, GPGSIDs.achievement_unlock_40_skins };

	void Awake(){
		instance = this;

		foreach (MarketItemInfo item in items) {
			if (PlayerPrefs.GetInt ("skin" + item.id, 0) == 1) {
				item.unlocked = true;
			}
		}

		selectedItem = items [PlayerPrefs.GetInt ("selectedSkin", 0)];
	}

	public void SaveData(){
		foreach (MarketItemInfo item in items) {
			PlayerPrefs.SetInt ("skin" + item.id, item.unlocked ? 1 : 0);
		}
	}

	/// <summary>
	/// Every unlock is one step of each skin-count achievement. Nothing is sent while signed out.
	/// </summary>
	public void ReportSkinAchievement(){
		if (!Social.localUser.authenticated) {
			return;
		}

		foreach (string achievement in skinAchievements) {
			PlayGamesPlatform.Instance.IncrementAchievement (achievement, 1, (bool success) => {
				Debug.Log ("skin achievement " + achievement + (success ? " posted" : " not posted"));
			});
		}
	}

	/// <summary>
	/// The player wears the selected skin (CrossyController follows the selection). A challenge
	/// skin is worn while still locked, so only an unlocked skin is kept for the next session.
	/// </summary>
	public void SelectItemAtUnlock(MarketItemInfo item){
		selectedItem = item;
		selectedType = SpritesType.Normal;

		if (item.unlocked) {
			PlayerPrefs.SetInt ("selectedSkin", item.id);
		}
	}

	/// <summary>
	/// An edited skin is worn as the selected skin's character in the edited material and size.
	/// </summary>
	public void SelectEditedItemOnLostChallenge(SkinEditedInfo item){
		selectedEditedItem = item;
		selectedType = SpritesType.Edited;
	}

	public bool HasAllSkinsBought(){
		foreach (MarketItemInfo item in items) {
			if (!item.unlocked && item.canBuy) {
				return false;
			}
		}

		return true;
	}

	IEnumerator ShowRestorePurchases(){
		StopCoroutine ("HideRestorePurchases");
		NGUITools.SetActive (restorePurchasesPanel, true);
		yield return null;
	}

	IEnumerator HideRestorePurchases(){
		yield return new WaitForSeconds (restoreMessageTime);
		NGUITools.SetActive (restorePurchasesPanel, false);
	}
}
