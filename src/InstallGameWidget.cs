/*
 * Offers diamonds for installing another game. The "crcs" PlayerPrefs key tracks progress: absent
 * before any click, 0 once the store page was opened, 1 after the reward was paid. While it is 0,
 * the reward is checked every second by CheckingInstall and on each resume while the game is
 * finished.
 */
using UnityEngine;
using System.Collections;

public class InstallGameWidget : WidgetBehaviour
{
    public const string gameURL = "https://play.google.com/store/apps/details?id=com.sybevel.crossyrobot";
    public const int rewardDiamonds = 500;
    public UILabel rewardLabel;
    public override void ShowWidget(WidgetPosition wPosition)
    {
        rewardLabel.text = rewardDiamonds.ToString();
        base.ShowWidget(wPosition);
    }

    public override void CloseWidget()
    {
        base.CloseWidget();
    }

    public override bool MayShow()
    {
        bool elementInstalled = false;
        if (PlayerPrefs.HasKey("crcs"))
            elementInstalled = PlayerPrefs.GetInt("crcs") == 1 ? true : false;
        bool mayShow = false;
        // Shown only when the other game is not installed and the reward was never paid, and then
        // only if a 25% roll passes.
        if (!GameController.instance.CheckMHInstalled() && !elementInstalled && Random.value > (0.75f))
        {
            mayShow = true;
        }

        if (mayShow)
        {
            CheckGiveInstallReward();
            return true;
        }
        return false;

    }

    public IEnumerator CheckingInstall()
    {
        while (true)
        {
            yield return new WaitForSeconds(1f);
            CheckGiveInstallReward();
        }
    }

    public void ClickInstallGame()
    {
        PlayerPrefs.SetInt("crcs", 0);
        StartCoroutine("CheckingInstall");
        Application.OpenURL(gameURL);
    }

    public void CheckGiveInstallReward()
    {
        if (PlayerPrefs.GetInt("crcs") == 0 && GameController.instance.CheckMHInstalled())
        {
            // Set to 1 before paying so the reward is given only once, even if polling and a
            // resume both call this.
            PlayerPrefs.SetInt("crcs", 1);
            OneSignal.SendTag("mountainHopper", "Installed");
            VirtualCurrency.instance.OnAddCurrency(rewardDiamonds);
            StopCoroutine("CheckingInstall");
            CloseWidget();
        }
    }

    public void OnApplicationPause(bool pause)
    {
        if (pause)
        {
        }
        else if (GameController.instance.gState == GameController.GameState.Finished && PlayerPrefs.HasKey("crcs"))
        {

            CheckGiveInstallReward();

        }
    }
}
