using UnityEngine;

/// <summary>
/// One skin of the market. Its place in MarketController.items is its id.
/// </summary>
[System.Serializable]
public class MarketItemInfo
{
	public string name;
	public int id;
	public bool unlocked;
	public bool canBuy;
	public int metersChallengue;
	public MarketController.skinTypes skinType;
	public GameObject characterPrefab;
	public Material unlockMaterial;
}
