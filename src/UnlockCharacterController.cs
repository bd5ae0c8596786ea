/*
 * Grants skin unlocks when in-game conditions are met and shows each one in a popup with a live
 * character preview. Each Check method tests its condition against
 * MarketController.instance.items. It acts only while the target item is still locked. It then
 * builds the preview, shows the window, marks the item unlocked, saves, and reports the
 * achievement, in that order. The same number is used both as the index into items and as the id
 * looked up in the shop table. Other code reaches these checks through the instance set in Awake.
 * diamondsTaken is the only state kept between calls, and Reset clears it.
 */
using UnityEngine;

public class UnlockCharacterController : MonoBehaviour {

	public static UnlockCharacterController instance;

	public UIPlayAnimation openAnimation;
	public UIPlayAnimation closeAnimation;

	public Transform skinParent;
	public GameObject instantiatedSkin;

	public UILabel skinLabel;

	/// <summary>
	/// Counts CheckDiamonds calls made while item 23 is selected; only Reset sets it back to zero.
	/// </summary>
	public float diamondsTaken;

	void Awake(){
		instance = this;
	}

	public void ShowUnlockWindow(string skinName, int id){

		AudioManager.instance.PlayClip ("Effects", "unlockSkin");

		skinLabel.text = skinName;

		openAnimation.Play (true, false);

		UnlockInSHop (id);

		// Invoke finds CloseUnlockWindow by its name, so renaming that method stops the window
		// from closing; the close animation starts 3 seconds after the open one.
		Invoke ("CloseUnlockWindow", 3);

	}

	public void UnlockInSHop(int id){
		// Find returns the first shop-table entry whose info id matches. This updates only that
		// entry; the Check methods set the unlocked flag in MarketController.items separately.
		MarketItem item = MarketTableController.instance.items.Find(mItem => mItem.currentInfo.id == id);
		item.UnlockItem ();
	}

	public void CloseUnlockWindow(){
		closeAnimation.Play (true, false);
	}

	public void CheckUnlockKepler(){
		int id = 61;
		// Item 61 unlocks only once 58, 59 and 60 are all unlocked. Testing 61 first makes
		// repeated calls after the unlock do nothing.
		if ( !MarketController.instance.items [id].unlocked && MarketController.instance.items [60].unlocked && 
									MarketController.instance.items [59].unlocked &&  MarketController.instance.items [58].unlocked ){

			CreateCharacter (id);
			ShowUnlockWindow ( MarketController.instance.items [id].name, id );
			MarketController.instance.items [id].unlocked = true;
			MarketController.instance.SaveData ();
			MarketController.instance.ReportSkinAchievement ();
		}



	}

	/// <summary>
	/// A distance of 120 or more unlocks item 27 at night and item 29 in any other weather; 200 or
	/// more also unlocks item 74. Example: with distance 250 in day weather and all three locked,
	/// both blocks fire in one call. The second CreateCharacter destroys the first preview, and the
	/// label ends on item 74's name.
	/// </summary>
	public void CheckDistanceUnlocks(int distance){

		if ( WeatherController.instance.weatherType == WeatherController.weatherTypes.night ) {

			if ( distance >= 120 && !MarketController.instance.items [27].unlocked ) {

				CreateCharacter (27);
				ShowUnlockWindow ( MarketController.instance.items [27].name , 27);
				MarketController.instance.items [27].unlocked = true;
				MarketController.instance.SaveData ();
				MarketController.instance.ReportSkinAchievement ();

			}

		} else {
			if ( distance >= 120 && !MarketController.instance.items [29].unlocked ) {

				CreateCharacter (29);
				ShowUnlockWindow ( MarketController.instance.items [29].name , 29);
				MarketController.instance.items [29].unlocked = true;
				MarketController.instance.SaveData ();
				MarketController.instance.ReportSkinAchievement ();

			}
		}

		if ( distance >= 200 && !MarketController.instance.items [74].unlocked ) {

			CreateCharacter (74);
			ShowUnlockWindow ( MarketController.instance.items [74].name , 74);
			MarketController.instance.items [74].unlocked = true;
			MarketController.instance.SaveData ();
			MarketController.instance.ReportSkinAchievement ();

		}
			
	}

	public void Reset(){

		diamondsTaken = 0;

	}

	public void CheckDiamonds(){

		int diamondCloakSkin = 23;

		// Any selection other than item 23 returns before counting, so diamonds taken with other
		// skins never add up.
		if ( MarketController.instance.selectedItem.id != diamondCloakSkin ) {

			return;

		}

		diamondsTaken++;

		// Example: the 20th counted call raises diamondsTaken to 20 and unlocks item 30. Later
		// calls keep counting, but the unlocked test blocks a second unlock.
		if ( diamondsTaken >= 20 && !MarketController.instance.items [30].unlocked ) {

			CreateCharacter (30);
			ShowUnlockWindow ( MarketController.instance.items [30].name, 30 );

			MarketController.instance.items [30].unlocked = true;
			MarketController.instance.SaveData ();
			MarketController.instance.ReportSkinAchievement ();
		}
	}

	/// <summary>
	/// Requires non-night weather and item 33 selected, then unlocks item 28; in any other state
	/// the early returns leave everything unchanged.
	/// </summary>
	public void CheckUnlockHulk(){

		if ( WeatherController.instance.weatherType == WeatherController.weatherTypes.night ) {
			return;
		}

		int desiredSkin = 33;

		if ( MarketController.instance.selectedItem.id != desiredSkin) {

			return;

		}

		if ( !MarketController.instance.items [28].unlocked ) {

			CreateCharacter (28);
			ShowUnlockWindow (  MarketController.instance.items [28].name, 28 );
			MarketController.instance.items [28].unlocked = true;
			MarketController.instance.SaveData ();
			MarketController.instance.ReportSkinAchievement ();
		}
	}

	/// <summary>
	/// Has no condition of its own: the caller decides when item 31 is earned, and the locked test
	/// keeps it to a single unlock.
	/// </summary>
	public void CheckUnlockLeprechaun() {

		int leprechaunIndex = 31;

		if ( !MarketController.instance.items [leprechaunIndex].unlocked ) {

			CreateCharacter (leprechaunIndex);
			ShowUnlockWindow (  MarketController.instance.items [leprechaunIndex].name, leprechaunIndex );

			MarketController.instance.items [leprechaunIndex].unlocked = true;
			MarketController.instance.SaveData ();
			MarketController.instance.ReportSkinAchievement ();

		}
	}

	/// <summary>
	/// Uses the same gating as CheckUnlockHulk, but needs item 4 selected and unlocks item 32.
	/// </summary>
	public void CheckUnlockTonnyStark() {

		if (WeatherController.instance.weatherType == WeatherController.weatherTypes.night) {

			return;

		}

		int desiredSkin = 4;

		if (MarketController.instance.selectedItem.id != desiredSkin) {

			return;

		}

		int skinToUnlockIndex = 32;

		if (!MarketController.instance.items [skinToUnlockIndex].unlocked) {

			CreateCharacter (skinToUnlockIndex);
			ShowUnlockWindow (MarketController.instance.items [skinToUnlockIndex].name, skinToUnlockIndex);

			MarketController.instance.items [skinToUnlockIndex].unlocked = true;
			MarketController.instance.SaveData ();
			MarketController.instance.ReportSkinAchievement ();
		}
	}

	public void CheckUnlockSlender(int slenderID){

		// The id comes from the caller and must be a valid index into items.
		if ( !MarketController.instance.items [slenderID].unlocked ) {

			CreateCharacter ( slenderID );
			ShowUnlockWindow (  MarketController.instance.items [slenderID].name, slenderID );

			MarketController.instance.items [slenderID].unlocked = true;
			MarketController.instance.SaveData ();
			MarketController.instance.ReportSkinAchievement ();

		}

	}

	public void CreateCharacter(int id){

		// Destroying the previous instance first keeps at most one preview alive under skinParent.
		if (instantiatedSkin != null) {

			Destroy (instantiatedSkin); 

		}

		GameObject preview = Instantiate (MarketController.instance.items [id].characterPrefab);
		instantiatedSkin = preview;

		// Assigning transform.parent keeps the world scale, which would change localScale under
		// skinParent; the prefab's own scale is saved here and restored after reparenting.
		Vector3 prefabScale = preview.transform.localScale;

		preview.transform.parent = skinParent;
		preview.transform.localPosition = Vector3.zero;
		preview.transform.localScale = prefabScale;
		preview.transform.localRotation = Quaternion.identity;

		preview.GetComponent<Animation> ().Play ();

		// Only child index 1 is recoloured, so the prefab needs at least two children. That child
		// moves to layer 5, Unity's built-in UI layer, and gets the item's unlockMaterial with
		// colorShader.
		preview.transform.GetChild (1).gameObject.layer = 5;
		preview.transform.GetChild (1).GetComponent<Renderer> ().material = MarketController.instance.items [id].unlockMaterial;
		preview.transform.GetChild (1).GetComponent<Renderer> ().material.shader = MarketController.instance.colorShader;

	}

}
