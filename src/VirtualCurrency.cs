/*
 * Keeps the currency count in memory and in PlayerPrefs under "currency"; it is loaded in Awake
 * and saved on every add.
 */
using UnityEngine;

public class VirtualCurrency : MonoBehaviour {

	public static VirtualCurrency instance;

	public int currency;

	void Awake () {
		instance = this;
		currency = PlayerPrefs.GetInt ("currency", 0);
	}

	public void OnAddCurrency (int amount) {
		currency += amount;
		PlayerPrefs.SetInt ("currency", currency);
	}
}
