using UnityEngine;

/// <summary>
/// One skin in the market table: its name, and a lock while it is locked. Clicking an unlocked
/// skin puts it on.
/// </summary>
public class MarketItem : MonoBehaviour {

	public MarketItemInfo currentInfo;

	public UILabel nameLabel;
	public GameObject lockSprite;

	public void ShowInfo(){
		nameLabel.text = currentInfo.name;
		NGUITools.SetActive (lockSprite, !currentInfo.unlocked);
	}

	public void UnlockItem(){
		currentInfo.unlocked = true;
		ShowInfo ();
	}

	public void OnClickItem(){
		if (currentInfo.unlocked) {
			MarketController.instance.SelectItemAtUnlock (currentInfo);
		}
	}
}
