/*
 * Starts diamond pack purchases and credits diamonds when one completes. Buy opens the purchase
 * window, then asks Purchaser for the prefix plus pack number; OnBoughtDiamonds maps that id back
 * to its amount.
 */
using UnityEngine;

public class IAPManager : MonoBehaviour {

	public static IAPManager instance;
	public const string productPrefix = "com.sybevel.ccdiamonds";

	void Awake(){
		instance = this;
	}

	public void BuyFirst(){
		Buy(1);
	}

	public void BuySecond(){
		Buy(2);
	}

	public void BuyThird(){
		Buy(3);
	}

	void Buy(int pack){
		IAPBoughtWindowCOntroller.instance.ShowWindow();
		Purchaser.instance.BuyProductID(productPrefix + pack.ToString());
	}

	public void OnBoughtDiamonds(string productId){
		int diamonds = 0;
		switch(productId){
			case productPrefix + "1": diamonds = 400; break;
			case productPrefix + "2": diamonds = 1500; break;
			case productPrefix + "3": diamonds = 5000; break;
		}
		VirtualCurrency.instance.OnAddCurrency(diamonds);
		IAPBoughtWindowCOntroller.instance.OnItemPurchased();
		FinishController.instance.iapWidget.GetComponent<IAPWidget>().OnPurchased();
	}

	public void OnFailedPurchase(){
		IAPBoughtWindowCOntroller.instance.OnFailedPurchase();
	}

}
