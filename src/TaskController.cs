/*
 * Runs in-run missions and skin challenges. ShowMission resets the counters and the HUD for the
 * current mission, and StartMission logs it. While the game is playing, Update checks the goal
 * each frame. On success, MissionFinished or ChallengueFinished schedules delayed effects and
 * leads to FindRandomReward, which shows the present and then runs OpenPresent to grant a skin or
 * diamonds. OnLost clears the mission state and, after a failed challenge, restores the skin that
 * was selected before it. Awake publishes the controller through the static instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Analytics;

public class TaskController : MonoBehaviour {

	public bool hasMission;
	public bool inMission;
	public bool inChallengue;
	/// <summary>
	/// Awake overwrites this, so only the last controller to wake is reachable.
	/// </summary>
	public static TaskController instance;
	public SlotMachineController.missionTypes currentMission;
	public int metersTarget;
	public int timeTarget;
	public int diamondsTarget;
	public int creepersTarget;
	public float timer;
	public GameObject taskInformationPanel;
	public GameObject taskCompletedPanel;
	public UILabel taskLabel;
	public int takenDiamonds;
	public int explodedCreepers;
	public UISprite taskSprite;
	public int totalRewardValue;
	public GameObject openPresentPanel;
	public GameObject presentSprite;
	public bool canOpenPresent = true;
	public Camera cam2d;
	public UILabel foundLabel;
	GameObject lastInstantiatedSkin;
	public int tasksInSessionStarted;
	public int tasksInSessionFinished;
	public GameObject diamondCage;
	public bool takingGift;
	public MarketItemInfo currentItemChallengue;
	
	void Awake(){
		instance = this;
		
		inMission = false;
	}
	
	/// <summary>
	/// Does nothing unless the state is Playing. The mode comes from VariablesGenerales.gameType,
	/// and in each mode the label is refreshed and the goal re-checked every frame.
	/// </summary>
	void Update(){
		if(GameController.instance.gState==GameController.GameState.Playing && VariablesGenerales.gameType==GameType.Challenge){
			switch(currentMission){
				case SlotMachineController.missionTypes.meters:
				taskLabel.text = CrossyController.instance.forwardDistance.ToString()+"/"+metersTarget.ToString();
				// Finishes one meter early: with metersTarget 50, the mission ends at
				// forwardDistance 49.
				if(CrossyController.instance.forwardDistance>=metersTarget-1){
						MissionFinished();
					}
				break;
				
				case SlotMachineController.missionTypes.time:
				// The label shows the rounded time before this frame's delta is added, so it
				// trails by one frame.
				taskLabel.text = Mathf.RoundToInt(timer).ToString()+"/"+timeTarget.ToString();
					// The timer advances only for time missions and is reset in ShowMission.
					timer+=Time.deltaTime;
					if(timer>=timeTarget){
						MissionFinished();
					}
				break;
				
				case SlotMachineController.missionTypes.diamonds:
				taskLabel.text = takenDiamonds.ToString()+"/"+diamondsTarget.ToString();
					if(takenDiamonds>=diamondsTarget){
						MissionFinished();
					}
				break;
				
				case SlotMachineController.missionTypes.creepers:
				taskLabel.text = explodedCreepers.ToString()+"/"+creepersTarget.ToString();
					if(explodedCreepers>=creepersTarget){
						MissionFinished();
					}
				break;
			}
		}else if(GameController.instance.gState==GameController.GameState.Playing && VariablesGenerales.gameType==GameType.SkinChallenge){
			taskLabel.text = CrossyController.instance.forwardDistance.ToString()+"/"+metersTarget.ToString();
				if(CrossyController.instance.forwardDistance>=metersTarget-1){
					ChallengueFinished();
				}
		}
	}
	
	/// <summary>
	/// Resets all progress counters, including the creeper count kept by CreeperManager. It then
	/// sets the HUD icon and a 0/target label for currentMission, so currentMission and its target
	/// must be set before this call.
	/// </summary>
	public void ShowMission(){
		takenDiamonds = 0;
		explodedCreepers = 0;
		timer = 0;
		
		hasMission = true;
		
		CreeperManager.instance.explodedCreepers = 0;
		
		NGUITools.SetActive(taskInformationPanel,true);
		switch(currentMission){
			case SlotMachineController.missionTypes.meters:
			taskSprite.spriteName = "cc_meters";
			taskLabel.text = "0/"+metersTarget.ToString();
			break;
			
			case SlotMachineController.missionTypes.time:
			taskSprite.spriteName = "cc_m_time";
			taskLabel.text = "0/"+timeTarget.ToString();
			break;
			
			case SlotMachineController.missionTypes.diamonds:
			taskSprite.spriteName = "cc_diamante";
			taskLabel.text = "0/"+diamondsTarget.ToString();
			break;
			
			case SlotMachineController.missionTypes.creepers:
			taskSprite.spriteName = "cc_m_creeper";
			taskLabel.text = "0/"+creepersTarget.ToString();
			break;
		}
	}

	/// <summary>
	/// Pushes the session's started-task count as a OneSignal tag and sends an analytics event. The
	/// quantity is read from the label, which after ShowMission holds 0/target.
	/// </summary>
	public void StartMission(){
		inMission = true;
		tasksInSessionStarted++;
		OneSignal.SendTag("TasksStarted",tasksInSessionStarted.ToString());
		
		string eventName="Task Started:";Dictionary<string,object> moreInfo=new Dictionary<string, object>();
		moreInfo.Add("terrainType",TerrainsManager.instance.currentClima.ToString());
		moreInfo.Add("quantity",taskLabel.text.ToString());
		moreInfo.Add("missionType",currentMission.ToString());
		Analytics.CustomEvent(eventName,moreInfo);
	}
	
	/// <summary>
	/// Selects the challenge item and uses its metersChallengue as the goal, which Update then
	/// tracks in SkinChallenge mode.
	/// </summary>
	public void StartChallengue(){
		MarketController.instance.SelectItemAtUnlock(currentItemChallengue);
		
		metersTarget = currentItemChallengue.metersChallengue;
		taskSprite.spriteName = "cc_meters";
		taskLabel.text = "0/"+metersTarget.ToString();
		NGUITools.SetActive(taskInformationPanel,true);
	}
	
	/// <summary>
	/// Timed sequence: at 0.3 s HideChar moves the character to the origin, at 1 s the completion
	/// sound plays, and at 1.5 s the completed panel replaces the info panel. Invoke takes method
	/// names as strings, so renaming those methods breaks the sequence without a compile error.
	/// </summary>
	void MissionFinished(){
		ShareWindowController.instance.StartCoroutine("PrepareCapture");
		SpecialHabilitiesManager.instance.OnLost();
		inMission = false;
		tasksInSessionFinished++;
		if(lastInstantiatedSkin!=null){
			Destroy(lastInstantiatedSkin);
		}
		GameController.instance.OnTaskCompleted();
		PoolItem pi = PoolManager.Spawn("presentEffect");
		pi.trans.position = UICamera.currentCamera.transform.position;
		AudioManager.instance.PlayClip("Effects","firework");
		Invoke("HideChar",0.3f);
		Invoke("CompletedSound",1f);
		Invoke("ShowTaskCompletedWindow",1.5f);
	}
	
	/// <summary>
	/// Unlike MissionFinished, this hides the info panel at once and goes straight to
	/// FindRandomReward, skipping the completed panel.
	/// </summary>
	void ChallengueFinished(){
		ShareWindowController.instance.StartCoroutine("PrepareCapture");
		NGUITools.SetActive(taskInformationPanel,false);
		SpecialHabilitiesManager.instance.OnLost();
		inChallengue = false;
		OneSignal.SendTag("TasksFinished",tasksInSessionFinished.ToString());
		if(lastInstantiatedSkin!=null){
			Destroy(lastInstantiatedSkin);
		}
		
		GameController.instance.OnTaskCompleted();
		
		PoolItem pi = PoolManager.Spawn("presentEffect");
		pi.trans.position = UICamera.currentCamera.transform.position;
		AudioManager.instance.PlayClip("Effects","firework");
		Invoke("HideChar",0.3f);
		Invoke("CompletedSound",1f);
		StartCoroutine("FindRandomReward");
	}
	
	void HideChar(){
		CrossyController.instance.gameObject.transform.position = Vector3.zero;
	}
	
	void CompletedSound(){
		AudioManager.instance.PlayClip("Effects","taskCompleted");
	}
	
	void ShowTaskCompletedWindow(){
		NGUITools.SetActive(taskInformationPanel,false);
		NGUITools.SetActive(taskCompletedPanel,true);
	}
	
	/// <summary>
	/// takingGift switches OpenPresent to the gift odds and the gift diamond range, and makes it
	/// return to the finish widgets afterwards.
	/// </summary>
	public void ClickOpenPresent(){
		takingGift = true;
		StartCoroutine("FindRandomReward");
	}
	
	/// <summary>
	/// Plays the open animation and waits for its length, then picks the reward, shows it for 2.5 s
	/// and hides the panel. hasMission and takingGift are read throughout and cleared only at the
	/// end.
	/// </summary>
	public IEnumerator OpenPresent(){
		Debug.Log ("openPresent");
		presentSprite.GetComponent<Animation>().Play("openPresent");
		NGUITools.SetActive(foundLabel.gameObject,true);
		foundLabel.text = Localization.Get("found");
		// The diamond base is totalRewardValue times 3.3, rounded: 30 gives 99.
		int totalRValue = Mathf.RoundToInt(totalRewardValue*3.3f);
		yield return new WaitForSeconds(presentSprite.GetComponent<Animation>()["openPresent"].length);
		NGUITools.SetActive(presentSprite,false);
		PoolItem pi = PoolManager.Spawn("presentEffect");
		pi.trans.position = cam2d.transform.position;
		
		bool skin = false;
		MarketItemInfo minfo = null;
		if(takingGift){
			bool selected = false;
			// Gift path: a 40% chance to try for a skin. If it passes, each locked, buyable item
			// gets a 10% roll in list order, and the first success is unlocked, saved, reported
			// and selected.
			if(UnityEngine.Random.value>0.6f){
				foreach(MarketItemInfo mii in MarketController.instance.items){
					if((!mii.unlocked)&&mii.canBuy&&(!selected)){
						if(UnityEngine.Random.value<0.1f){
							mii.unlocked = true;
							MarketController.instance.SaveData();
							
							MarketController.instance.ReportSkinAchievement();
							
							UnlockCharacterController.instance.UnlockInSHop(mii.id);
							
							string eventName= "SkinByTask";Dictionary<string,object> moreInfo=new Dictionary<string, object>();
							moreInfo.Add("skin",mii.name);
							Analytics.CustomEvent(eventName,moreInfo);
							
							MarketController.instance.SelectItemAtUnlock(mii);
							skin = true;
							minfo = mii;
							selected = true;
							break;
						}
					}
				}
			}
		}else{
			// Non-gift path: only a challenge (hasMission false) unlocks a skin, and then it
			// always does. With a mission active nothing here sets skin, so the reward is
			// diamonds.
			if(UnityEngine.Random.value>0.3f||!hasMission){
				if(!hasMission){
					instance.currentItemChallengue.unlocked = true;
					MarketController.instance.SaveData();
							
					MarketController.instance.ReportSkinAchievement();
							
					UnlockCharacterController.instance.UnlockInSHop(instance.currentItemChallengue.id);
					
					string eventName= "SkinByTask";Dictionary<string,object> moreInfo=new Dictionary<string, object>();
					moreInfo.Add("skin",instance.currentItemChallengue.name);
					Analytics.CustomEvent(eventName,moreInfo);
					
					MarketController.instance.SelectItemAtUnlock(instance.currentItemChallengue);
					skin = true;
					minfo = instance.currentItemChallengue;
				}
				
			}
		}
		
		if(!skin){
			yield return new WaitForSeconds(0.5f);
			// Integer Random.Range excludes the upper bound, so with totalRValue 99 the amount is
			// 89 to 108.
			int cant = Random.Range(totalRValue-10,totalRValue+10);
			if(takingGift){
				// A gift instead gives 100 to 190 diamonds, in steps of 10.
				cant = Random.Range(10,20)*10;
			}
			NGUITools.SetActive(diamondCage.gameObject,true);
			VirtualCurrency.instance.OnAddCurrency(cant);
			foundLabel.text = cant.ToString()+" diamonds";
			AudioManager.instance.PlayClip("Effects","present");
			yield return new WaitForSeconds(2.5f);
		}else{
			yield return new WaitForSeconds(0.5f);
			// Shows the unlocked character under the first child of openPresentPanel. The prefab
			// needs at least two children, because the second one gets the layer change and the
			// unlock material.
			lastInstantiatedSkin = Instantiate(minfo.characterPrefab);
			lastInstantiatedSkin.transform.parent = openPresentPanel.transform.GetChild(0).transform;
			lastInstantiatedSkin.transform.localPosition = Vector3.zero;
			lastInstantiatedSkin.transform.localRotation = Quaternion.identity;
			lastInstantiatedSkin.transform.localScale = minfo.characterPrefab.transform.localScale;
			lastInstantiatedSkin.transform.GetChild(1).gameObject.layer = 5;
			lastInstantiatedSkin.transform.GetChild(1).GetComponent<Renderer>().material = minfo.unlockMaterial;
			minfo.unlockMaterial.shader = MarketController.instance.colorShader;
			foundLabel.text = minfo.name;
			AudioManager.instance.PlayClip("Effects","present");
			yield return new WaitForSeconds(2.5f);
		}
		
		NGUITools.SetActive(foundLabel.gameObject,false);
		NGUITools.SetActive(diamondCage.gameObject,false);
		openPresentPanel.SetActive(false);
		// A gift returns to the finish widgets; a mission or challenge reward ends with
		// FinishController.OnFinish.
		if(takingGift){
			if(lastInstantiatedSkin!=null){
					Destroy(lastInstantiatedSkin);
			}
			FinishController.instance.ShowWidgets(true);
			FinishController.instance.giftWidget.CloseWidget();
			HUDController.instance.options.ShowWidget();
		}else{
			FinishController.instance.OnFinish();
		}
		
		hasMission = false;
		takingGift = false;
	}
	
	/// <summary>
	/// After 0.1 s, hides the completed panel and shows the present. It then waits 1.2 s, starts
	/// OpenPresent and re-enables the reward button.
	/// </summary>
	public IEnumerator FindRandomReward(){
		yield return new WaitForSeconds(0.1f);
		NGUITools.SetActive(taskCompletedPanel,false);
		NGUITools.SetActive(presentSprite,true);
		
		openPresentPanel.SetActive(true);
		yield return new WaitForSeconds(1.2f);
		StartCoroutine("OpenPresent");
		canOpenPresent = true;
	}
	
	/// <summary>
	/// After a failed challenge, restores the previously selected normal or edited skin, as
	/// GameController.currentType dictates. Then clears the mission flags and hides the task panel.
	/// </summary>
	public void OnLost(){
		if(inChallengue){
			if(GameController.instance.currentType==SpritesType.Normal){
				MarketController.instance.SelectItemAtUnlock(GameController.instance.selectedSkinInfo);
			}else{
				MarketController.instance.SelectEditedItemOnLostChallenge(GameController.instance.selectedEditedSkinInfo);
			}
			
			inChallengue = false;
		}
		
		SpecialHabilitiesManager.instance.OnLost();
		inMission = false;
		hasMission = false;
		NGUITools.SetActive(taskInformationPanel,false);
	}
	
	/// <summary>
	/// canOpenPresent ignores repeat clicks until FindRandomReward sets it back to true.
	/// </summary>
	public void OnClickRewardButton(){
		if(canOpenPresent){
				canOpenPresent = false;
				StartCoroutine("FindRandomReward");
			}
	}
	
}
