/*
 * Tracks progress toward one mission at a time and reports it to the quest bar. Awake loads the
 * mission index from PlayerPrefs, and Start then loads that mission's data. Gameplay hooks add
 * progress only while the game state is Playing and the mission is not yet completed. Each hook
 * that passes those checks ends in OnUpdatedQuestData, which marks completion once the target is
 * reached and plays the celebration. UnlockNextMission advances and stores the index.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionsManager : MonoBehaviour
{
    public static MissionsManager instance;
    /// <summary>
    /// True only on the first mission before it is completed.
    /// </summary>
    public bool tutorial
    {
        get
        {
            return currentMission == 0 && completed == false;
        }
    }
    public MissionData currentMissionData;
    public MissionsHolder data;
    public int currentAmount;
    public HistoryCurrentQuestBehaviour questBehaviour;
    public Sprite diamond_reward;
    public Sprite skin_reward;
    private bool completed = false;

    public int currentMission;

    void Awake()
    {
        instance = this;
        completed = false;
        currentMission = PlayerPrefs.GetInt("currentMission", 0);
    }

    private void Start()
    {
        ResetMission();
    }

    public string GetDescriptionForMission(HistoryQuestType t)
    {
        // If no entry has type t, Find returns null and reading descriptionKey throws.
        return data.missionTypes.Find(m => m.type == t).descriptionKey;
    }

    public Sprite GetSpriteForMission(HistoryQuestType t)
    {
        if (VariablesGenerales.gameType == GameType.SkinChallenge) return skin_reward;
        else return diamond_reward;
    }

    public void StartSkinChallenge(int distance)
    {
        currentAmount = 0;
        // Builds a distance mission with the given target outside the stored mission list, and
        // leaves currentMission unchanged.
        currentMissionData = new MissionData(HistoryQuestType.DISTANCE, distance);
        questBehaviour.OnStartMission(currentMissionData);
    }

    public void ResetMission()
    {
        currentAmount = 0;
        // currentMission must be a valid index into data.missions.
        currentMissionData = data.missions[currentMission];
        questBehaviour.OnStartMission(currentMissionData);
        completed = false;
    }

    public void OnJumpToNewPlatform()
    {
        if (GameController.instance.gState != GameController.GameState.Playing) return;
        if (completed) return;
        if (VariablesGenerales.gameType == GameType.Normal)
        {
            if (currentMissionData.type == HistoryQuestType.JUMP_TRUNKS)
            {
                currentAmount++;
                // Count-based missions show an n/target popup at each step, for example 3/10.
                ShowProgressUI();
            }
            // Runs even when this event does not match the mission type; it then checks and
            // displays the unchanged amount.
            OnUpdatedQuestData();
        }

    }

    public void ShowProgressUI()
    {
        // Places the popup just above the player. The world position is converted to viewport
        // space, nudged up by 3% of screen height, then mapped into the HUD camera's world.
        var viewportPoint = Camera.main.WorldToViewportPoint(PlayersManager.instance.player.transform.position);
        viewportPoint.y += 0.03f;
        var hudPosition = HUDController.instance.camera2D.ViewportToWorldPoint(viewportPoint);
        PickUpsManager.instance.takeDiamondAnim.transform.GetChild(0).GetComponent<Text>().text = currentAmount.ToString() + "/" + currentMissionData.target.ToString();

        PickUpsManager.instance.takeDiamondUI.SetActive(true);
        PickUpsManager.instance.takeDiamondUI.transform.parent.position = hudPosition;
        PickUpsManager.instance.takeDiamondAnim.Stop();
        PickUpsManager.instance.takeDiamondAnim.Play();
        // Cancelling first means a popup shown again mid-animation is hidden one clip length after
        // the latest show.
        PickUpsManager.instance.CancelInvoke("HideTakenDiamondUI");
        PickUpsManager.instance.Invoke("HideTakenDiamondUI", PickUpsManager.instance.takeDiamondAnim["takeDiamondAnim"].length);
    }

    public void OnUpdateDistance()
    {
        if (GameController.instance.gState != GameController.GameState.Playing) return;
        if (completed) return;
        // Distance also counts in SkinChallenge. The amount is set to the player's furthest
        // forward distance rather than incremented, and no popup is shown.
        if (VariablesGenerales.gameType == GameType.Normal || VariablesGenerales.gameType == GameType.SkinChallenge)
        {
            if (currentMissionData.type == HistoryQuestType.DISTANCE)
            {
                currentAmount = PlayersManager.instance.player.maxForwardDistance;
            }
            OnUpdatedQuestData();
        }
    }

    public void OnNewCreeperDefeated()
    {
        if (GameController.instance.gState != GameController.GameState.Playing) return;
        if (completed) return;
        if (VariablesGenerales.gameType == GameType.Normal)
        {
            if (currentMissionData.type == HistoryQuestType.CREEPER)
            {
                currentAmount++;
                ShowProgressUI();
            }
            OnUpdatedQuestData();
        }
    }

    public void OnNewObstacleDestroyed()
    {
        if(GameController.instance.gState != GameController.GameState.Playing) return;
        if (completed) return;
        if (VariablesGenerales.gameType == GameType.Normal)
        {
            if (currentMissionData.type == HistoryQuestType.DESTROY)
            {
                currentAmount++;
                ShowProgressUI();
            }
            OnUpdatedQuestData();
        }
    }
    public void OnNewItemTaken()
    {
        if (GameController.instance.gState != GameController.GameState.Playing) return;
        if (completed) return;
        if (VariablesGenerales.gameType == GameType.Normal)
        {
            if (currentMissionData.type == HistoryQuestType.PICK_UP)
            {
                currentAmount++;
                ShowProgressUI();
            }
            OnUpdatedQuestData();
        }
    }

    public bool CheckMissionCompleted()
    {
        if (currentAmount >= currentMissionData.target)
        {
            return true;
        }
        return false;
    }

    public void UnlockNextMission()
    {
        currentMission++;
        // Clamping makes the last mission repeat once the list runs out. For example, with 5
        // missions, index 4 stays 4.
        currentMission = Mathf.Clamp(currentMission, 0, data.missions.Count - 1);
        PlayerPrefs.SetInt("currentMission", currentMission);
        OnlineManager.instance.UpdateCurrentMission();
    }

    public void OnUpdatedQuestData()
    {
        if(completed)return;
        if (currentAmount >= currentMissionData.target)
        {
            completed = true;
            questBehaviour.AnimateCompletion();

            if (currentMissionData.type == HistoryQuestType.PICK_UP)
            {
                // Iterating from the end keeps the indices still to be visited valid if
                // OnRemovePickUp shrinks the list.
                for (int i = PickUpsManager.instance.currentPickUps.Count - 1; i >= 0; i--)
                {
                    if (PickUpsManager.instance.currentPickUps[i].transform.GetChild(0).GetComponent<PickUpBehaviour>().type == PickUpType.QUEST_ITEM)
                    {
                        PickUpsManager.instance.currentPickUps[i].GetComponent<PoolItem>().Recycle();
                        PickUpsManager.instance.OnRemovePickUp(PickUpsManager.instance.currentPickUps[i]);
                    }
                }
            }
            if (!PauseController.instance.button.gameObject.activeSelf)
            {
                PauseController.instance.ShowPause(true);
            }
            
            AudioManager.instance.PlayClip("hud", "confeti");
            var skinFlakes = PoolManager.Spawn("skinBoughtFlakes");
            // Centres the flakes at x = 0 and keeps their spawned y and z.
            skinFlakes.trans.position = new Vector3(0f, skinFlakes.trans.position.y, skinFlakes.trans.position.z);
        }
        // An amount equal to the target still updates the bar. An amount above it, such as a
        // distance of 52 against a target of 50, leaves the bar untouched.
        if (currentAmount > currentMissionData.target) return;
        questBehaviour.OnUpdateProgress(currentAmount);
    }

    public void ShowQuestBar()
    {
        questBehaviour.gameObject.SetActive(true);
        questBehaviour.AnimateDown();
    }

    public void HideQuestBar()
    {
        questBehaviour.gameObject.SetActive(false);
    }
    
}
