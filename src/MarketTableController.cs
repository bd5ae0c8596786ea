using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Singleton set in Awake. Builds one MarketItem per skin of MarketController.items and shows the
/// skins of one section at a time. Its object must be active at load so that Start builds the
/// table before any unlock looks an item up.
/// </summary>
public class MarketTableController : MonoBehaviour {

	public static MarketTableController instance;

	public GameObject itemPrefab;
	public Transform table;

	public List<MarketItem> items = new List<MarketItem> ();

	GameObject currentSectionButton;

	void Awake(){
		instance = this;
	}

	void Start(){
		foreach (MarketItemInfo info in MarketController.instance.items) {
			MarketItem item = Instantiate (itemPrefab, table).GetComponent<MarketItem> ();
			item.currentInfo = info;
			item.ShowInfo ();
			items.Add (item);
		}
	}

	/// <summary>
	/// The clicked section's button stays not interactable while its section is shown.
	/// </summary>
	public void ChangeSection(GameObject b, MarketController.skinTypes type){
		foreach (MarketItem item in items) {
			item.gameObject.SetActive (item.currentInfo.skinType == type);
		}

		if (currentSectionButton != null) {
			currentSectionButton.GetComponent<Button> ().interactable = true;
		}

		b.GetComponent<Button> ().interactable = false;
		currentSectionButton = b;
	}
}
