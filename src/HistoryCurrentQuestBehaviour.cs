/*
 * Shows the current quest: icon, optional prize, localized description, progress counter and bar,
 * and a strike-through once it is done. OnStartMission stores the MissionData that
 * OnUpdateDescription and OnUpdateProgress read, so it must run before them. AnimateCompletion
 * grows the strike-through and then calls AnimateUp to slide the top panel, and AnimateDown brings
 * the panel back.
 */
using I2.Loc;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class HistoryCurrentQuestBehaviour : MonoBehaviour
{
    public Image icon;
    public Text prizeText;
    public Text infoLabel;
    public Text description;
    public Slider questProgressBar;
    public Image tachado;
    /// <summary>
    /// Set by OnStartMission; the description and progress methods read its type and target.
    /// </summary>
    public MissionData currentData;

    public RectTransform topUI;

    public void OnStartMission(MissionData d)
    {
        currentData = d;

        // Quest challenges show the prize for the mission's position in the mission list, while
        // skin challenges hide it. Other game types leave the icon and prize unchanged.
        if(VariablesGenerales.gameType == GameType.QuestChallenge)
        {
            prizeText.gameObject.SetActive(true);
            prizeText.text = MissionsManager.instance.data.GetPrizeByMission(MissionsManager.instance.data.missions.IndexOf(d)).ToString();
            icon.sprite = MissionsManager.instance.GetSpriteForMission(d.type);
            icon.SetNativeSize();
        }
        else if(VariablesGenerales.gameType == GameType.SkinChallenge)
        {
            prizeText.gameObject.SetActive(false);
            icon.sprite = MissionsManager.instance.GetSpriteForMission(d.type);
            icon.SetNativeSize();
        }

        OnUpdateDescription();
        OnUpdateProgress(0);
        tachado.gameObject.SetActive(false);
    }

    public void OnUpdateDescription()
    {
        // Only pick-up and trunk-jump quests name an item. Their text contains a * that is
        // replaced by the current terrain's localized pick-up or platform name.
        if (currentData.type != HistoryQuestType.PICK_UP && currentData.type != HistoryQuestType.JUMP_TRUNKS)
        {
            description.text = LocalizationManager.GetTranslation(MissionsManager.instance.GetDescriptionForMission(currentData.type));
        }
        else
        {
            string localizedText = LocalizationManager.GetTranslation(MissionsManager.instance.GetDescriptionForMission(currentData.type));
            string item = string.Empty;
            if (currentData.type == HistoryQuestType.PICK_UP)
            {
                item = LocalizationManager.GetTranslation(TerrainsManager.instance.GetCurrentTerrainData().pickUpName);  
            } else
            {
                item = LocalizationManager.GetTranslation(TerrainsManager.instance.GetCurrentTerrainData().platformName); 
            }

            localizedText = localizedText.Replace("*", item);

            description.text = localizedText;
        }
    }

    public void OnUpdateProgress(int amount)
    {
        // Example: amount 3 of target 10 shows "3/10" and tweens the bar to 0.3. DOKill first
        // stops any earlier tween so updates do not overlap.
        infoLabel.text = amount.ToString() + "/" + currentData.target.ToString() + "   ";
        questProgressBar.DOKill();
        questProgressBar.DOValue((float)amount / currentData.target, .25f);
    }

    public void AnimateCompletion()
    {
        tachado.gameObject.SetActive(true);
        // Height starts at 0 and grows to 10 over half a second with the width kept; AnimateUp
        // runs when it finishes.
        tachado.GetComponent<RectTransform>().sizeDelta = new Vector2(tachado.GetComponent<RectTransform>().sizeDelta.x, 0);
        tachado.GetComponent<RectTransform>().DOSizeDelta(new Vector2(tachado.GetComponent<RectTransform>().sizeDelta.x, 10), .5f).OnComplete(AnimateUp);
    }
    public void AnimateUp()
    {
        topUI.DOKill();
        // Raises the panel to y 95 after a one-second pause; AnimateDown returns it to 0.
        topUI.DOAnchorPosY(95,.5f).SetDelay(1);
    }
    public void AnimateDown()
    {
        topUI.DOKill();
        topUI.DOAnchorPosY(0, .5f).SetDelay(.3f);
    }
}
