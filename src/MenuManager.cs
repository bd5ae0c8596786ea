using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Switches the menus and runs the currency panel, whose count rolls toward the real currency.
/// </summary>
public class MenuManager : MonoBehaviour
{
    public static MenuManager instance;
    public List<GameObject> menus;
    public GameObject currencyPanel;
    public Text currencyLabel;
    [HideInInspector]
    public int runDiamonds;

    private int runStartCurrency;
    private int shownCurrency;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        shownCurrency = VirtualCurrency.instance.currency;
        currencyLabel.text = shownCurrency.ToString();
    }

    void Update()
    {
        int currency = VirtualCurrency.instance.currency;
        // The run's diamonds are counted from the currency held while waiting to start.
        if (GameController.instance.gState == GameController.GameState.WaitingToStart)
            runStartCurrency = currency;

        if (shownCurrency != currency)
        {
            // A tenth of the gap each frame, at least one, so 40 more diamonds roll up in about a
            // quarter of a second.
            int step = (currency - shownCurrency) / 10;
            shownCurrency += step != 0 ? step : (currency > shownCurrency ? 1 : -1);
            currencyLabel.text = shownCurrency.ToString();
        }
    }

    public void ShowMenu(int index)
    {
        for (int i = 0; i < menus.Count; i++)
        {
            menus[i].SetActive(i == index);
        }
    }

    /// <summary>
    /// Opens the store page of a game the player has not seen yet, marks it seen and reports the
    /// interaction to the server.
    /// </summary>
    public void OnClickMoreGames()
    {
        NewGameData game = MoreGamesManager.instance.GetNewGame();
        if (game == null)
            return;
        PlayerPrefs.SetInt(game.saveName, 1);
        MoreGamesManager.instance.ReportInteraction(game.gameName);
        Application.OpenURL(game.gameURL);
    }

    /// <summary>
    /// On the finish window the panel starts from the currency before the run, so the run's
    /// diamonds and the prizes that follow roll in.
    /// </summary>
    public void ResetCurrencyToFinishWindow()
    {
        runDiamonds = VirtualCurrency.instance.currency - runStartCurrency;
        shownCurrency = runStartCurrency;
        currencyLabel.text = shownCurrency.ToString();
    }
}
