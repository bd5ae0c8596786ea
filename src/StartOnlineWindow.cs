using UnityEngine;

/// <summary>
/// The HUD of an online match (clock, both players' progress, the opponent's name) and its emojis bar.
/// </summary>
public class StartOnlineWindow : MonoBehaviour
{
    public static StartOnlineWindow instance;
    public GameObject playingUI;

    void Awake()
    {
        instance = this;
    }

    public void ShowPlayingUI()
    {
        playingUI.SetActive(true);
        HUDController.instance.opponentNameLabel.text = OnlineManager.instance.opponentPlayer.name;
        HUDController.instance.opponentDiedSprite.SetActive(false);
        EmojisManager.instance.ShowBar();
    }

    public void HidePlayingUI()
    {
        playingUI.SetActive(false);
    }
}
