/*
 * Drives the in-match HUD through a static instance set in Awake. OnStartOnlineMatch clears the
 * countdown text and resets the last shown number. After that, each UpdateElapsedTime call takes
 * the remaining time and, in the last three seconds, shows a beeping, punch-scaled countdown that
 * ends on FINISH. UpdatePlayersProgress writes both players' distances from their current block
 * rows, and the options calls pass through to the OptionsWidget.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class HUDController : MonoBehaviour
{
    public static HUDController instance;

    public Camera camera2D;
    public GameObject sideArrowHelper;

    public Text devPowerLabel;

    public GameObject playingTimer;

    public Text cuentaAtrasLbl;
    public Text versusDistance;
    public GameObject opponentDiedSprite;
    public GameObject floorMarker;
    public Text elapsedTimeLabel;

    public Text opponentNameLabel;
    public Image opponentFlagSprite;

    /// <summary>
    /// Last countdown number shown. A new beep fires only when the rounded remaining time differs
    /// from it.
    /// </summary>
    private int lastNumber;

    public GameObject skinEditorButton;
    public GameObject skinEditorWindow;
    public Camera mainCamera;

    public GameObject explosionUI;
    public GameObject illuminatiUI;

    public OptionsWidget options;

    private void Awake()
    {
        instance = this;
    }

    public void ShowOptions()
    {
        options.ShowWidget();
    }

    public void CloseOptions()
    {
        options.CloseWidget();
    }

    /// <summary>
    /// True as soon as any market item is still locked; false when all are unlocked or the list is
    /// empty.
    /// </summary>
    public bool CheckSkinChallengue()
    {
        foreach(MarketItemInfo item in MarketController.instance.items)
        {
            if(!item.unlocked)
            {
                return true;
            }
        }

        return false;
    }

    public void OnStartOnlineMatch()
    {
        cuentaAtrasLbl.text = string.Empty;
        lastNumber = 0;

        UpdatePlayersProgress();
    }

    public void OnOnlineChallengeFinished()
    {
        HideCuentaAtrasLabel();
    }

    public void ShowSideArrow(bool show)
    {
    }

    public void UpdateElapsedTime(float restante)
    {
        // The custom format has no decimals, so 12.6 shows as 13.
        elapsedTimeLabel.text = restante.ToString("####");

        // The countdown runs only from 3 down to 0 remaining; outside that range only the timer
        // label changes.
        if (restante > 3 || restante < 0)
        {
            return;
        }

        cuentaAtrasLbl.gameObject.SetActive(true);

        // Rounding makes each number appear once. For example, 2.6 rounds to 3, which hides the
        // power button and beeps.
        if (Mathf.RoundToInt(restante) != lastNumber)
        {
            lastNumber = Mathf.RoundToInt(restante);
            if (lastNumber == 3)
            {
                SpecialHabilitiesManager.instance.powerButton.SetActive(false);
            }
            if (lastNumber == 0)
            {
                cuentaAtrasLbl.text = "FINISH";
                AudioManager.instance.PlayClip("hud", "bell");
            }
            else
            {
                AudioManager.instance.PlayClip("hud", "beep");
                cuentaAtrasLbl.text = lastNumber.ToString();
            }
            cuentaAtrasLbl.transform.localScale = Vector3.one * 1.5f;
            cuentaAtrasLbl.transform.DOPunchScale(Vector3.one * 1.5f, .4f, 10, 1);
        }
    }

    public void UpdatePlayersProgress()
    {
        // Each side shows block row z minus 5, so z = 12 reads as 7.
        versusDistance.text = (PlayersManager.instance.player.currentBlockInfo.z - 5).ToString() + " - " + (PlayersManager.instance.opponent.currentBlockInfo.z - 5).ToString();
    }

    public void HideCuentaAtrasLabel()
    {
        cuentaAtrasLbl.gameObject.SetActive(false);
    }

    public void StartBadConnection()
    {
    }

    public void HideBadConnection()
    {

    }
}
