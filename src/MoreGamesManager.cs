/*
 * Offers promotions for other games and reports clicks to the server. Awake stores the component
 * as a static instance. GetNewGame walks the list in order, skipping games whose saveName key
 * exists in PlayerPrefs, and returns the first that passes its random roll, or null.
 * ReportInteraction posts the game name in a coroutine, without reading the response.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;

public class MoreGamesManager : MonoBehaviour {

    public static MoreGamesManager instance;

    [SerializeField]
    public List<NewGameData> games;

	// Use this for initialization
	void Awake ()
    {
        instance = this;
    }

    public NewGameData GetNewGame()
    {
        foreach(NewGameData g in games)
        {
            if (!PlayerPrefs.HasKey(g.saveName))
            {
                // Every eligible game rolls in list order, so later entries are reached less
                // often.
                if(UnityEngine.Random.value < g.percent)
                {
                    return g;
                }
            }
        }
        return null;
    }

    public void ReportInteraction(string game)
    {
        StartCoroutine("TryReportInteraction", game);
    }

    public IEnumerator TryReportInteraction(string game)
    {
        WWWForm wf = new WWWForm();
        wf.AddField("game", game);
        // The address is built from OnlineManager's server URL, player ID and hash.
        WWW www = new WWW(OnlineManager.instance.serverURL + "reportinteraction/" + OnlineManager.instance.yourPlayer.ID + "/" + OnlineManager.instance.yourPlayer.hash,wf);
        yield return www;
    }
}

[Serializable]
public class NewGameData
{
    public string saveName;
    public string gameName;
    public string gameURL;
    public Sprite gameIcon;
    public float percent = 0.5f;
}
