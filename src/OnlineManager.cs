using UnityEngine;
using System.Collections;

[System.Serializable]
public class OnlinePlayer
{
    public string name = "";
    public int ID;
    public string hash;
    public int progress;
    public bool died;
}

/// <summary>
/// Client of the game's server: the player's online user, the request for a match and, during a match,
/// the socket that carries progress and emojis both ways, the match clock and the finish.
/// </summary>
public class OnlineManager : MonoBehaviour
{
    public enum OnlineChallengeState { none, finding, playing }

    public static OnlineManager instance;

    public string serverURL = "http://203.0.113.10/api07/";
    public float matchTime = 30;
    public OnlinePlayer yourPlayer = new OnlinePlayer();
    public OnlinePlayer opponentPlayer = new OnlinePlayer();
    public OnlineChallengeState challengeState;

    private bool deathSent;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        GetUserData();
    }

    string UserURL(string request)
    {
        return serverURL + request + "/" + yourPlayer.ID + "/" + yourPlayer.hash;
    }

    public void GetUserData()
    {
        StartCoroutine("TryGetUserData");
    }

    /// <summary>
    /// A player without an ID yet gets a new guest user. Progress and died belong to the match and are kept.
    /// </summary>
    public IEnumerator TryGetUserData()
    {
        WWW www = new WWW(yourPlayer.ID == 0 ? serverURL + "newuser" : UserURL("getuserdata"));
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
            yield break;
        OnlinePlayer data = JsonUtility.FromJson<OnlinePlayer>(www.text);
        yourPlayer.ID = data.ID;
        yourPlayer.hash = data.hash;
        yourPlayer.name = data.name;
    }

    public void SetNameForOnline(string newName)
    {
        StartCoroutine("TrySetName", newName);
    }

    /// <summary>
    /// A name the server refuses leaves the name popup open for another one.
    /// </summary>
    public IEnumerator TrySetName(string newName)
    {
        WWWForm wf = new WWWForm();
        wf.AddField("name", newName);
        WWW www = new WWW(UserURL("setname"), wf);
        yield return www;
        if (www.text != "ok")
            yield break;
        yourPlayer.name = newName;
        EditNameWindow.instance.OnNameChanged();
    }

    public void UpdateCurrentMission()
    {
        StartCoroutine("TryUpdateMission");
    }

    public IEnumerator TryUpdateMission()
    {
        WWWForm wf = new WWWForm();
        wf.AddField("mission", MissionsManager.instance.currentMission);
        WWW www = new WWW(UserURL("updatemission"), wf);
        yield return www;
    }

    public void SendEmojiBySocket(int id)
    {
        GameServer.SendEmoji(yourPlayer.ID, id);
    }

    public void FindOpponent()
    {
        challengeState = OnlineChallengeState.finding;
        StartCoroutine("TryFindOpponent");
    }

    public void CancelFinding()
    {
        StopCoroutine("TryFindOpponent");
        challengeState = OnlineChallengeState.none;
    }

    /// <summary>
    /// Asks for a game every second until the server matches one. The cancel button shows once the
    /// server holds the request; a refused request closes the online window.
    /// </summary>
    public IEnumerator TryFindOpponent()
    {
        bool waiting = false;
        while (true)
        {
            WWW www = new WWW(UserURL("findmatch"));
            yield return www;
            if (!string.IsNullOrEmpty(www.error))
            {
                OnlineWindow.instance.OnClickCancel();
                yield break;
            }
            if (www.text != "waiting")
            {
                opponentPlayer = JsonUtility.FromJson<OnlinePlayer>(www.text);
                StartMatch();
                yield break;
            }
            if (!waiting)
                ((FindingOpponentBanner)BannersManager.instance.GetBanner(typeof(FindingOpponentBanner))).ShowCancelButton();
            waiting = true;
            yield return new WaitForSeconds(1);
        }
    }

    void StartMatch()
    {
        OnlineWindow.instance.OnHideWindow();
        MusicManager.instance.StopAllCoroutines();
        StartCoroutine(MusicManager.instance.DoFadeToFinding(true));

        VariablesGenerales.gameType = GameType.OnlineChallenge;
        yourPlayer.progress = 0;
        yourPlayer.died = false;
        deathSent = false;
        PlayersManager.instance.OnStartMatch();
        HUDController.instance.OnStartOnlineMatch();
        StartOnlineWindow.instance.ShowPlayingUI();
        OnlineManagerHelper.instance.chTime = 0;
        challengeState = OnlineChallengeState.playing;
    }

    /// <summary>
    /// The match runs its full time even after a player dies; the one farther ahead then wins.
    /// </summary>
    void Update()
    {
        if (challengeState != OnlineChallengeState.playing)
            return;

        ReadSocket();

        int progress = PlayersManager.instance.player.maxForwardDistance;
        if (progress != yourPlayer.progress)
        {
            yourPlayer.progress = progress;
            GameServer.SendProgress(yourPlayer.ID, progress);
        }
        if (yourPlayer.died && !deathSent)
        {
            deathSent = true;
            EmojisManager.instance.SendDeadEmoji();
        }
        HUDController.instance.UpdatePlayersProgress();

        float restante = matchTime - OnlineManagerHelper.instance.chTime;
        HUDController.instance.UpdateElapsedTime(Mathf.Max(restante, 0));
        if (restante <= 0)
        {
            GameController.instance.canMove = false;
            GameServer.Leave(yourPlayer.ID);
            FinishWindow.instance.OnOnlineChallengeFinished();
        }
    }

    /// <summary>
    /// Messages: "move row column" (rows ahead of the start), "emoji id" (-1 when the opponent died), "left".
    /// </summary>
    void ReadSocket()
    {
        string message;
        while ((message = GameServer.Receive(yourPlayer.ID)) != null)
        {
            string[] m = message.Split(' ');
            if (m[0] == "move")
            {
                int row = int.Parse(m[1]);
                opponentPlayer.progress = Mathf.Max(opponentPlayer.progress, row);
                PlayersManager.instance.MoveOpponent(row, int.Parse(m[2]));
            }
            else if (m[0] == "emoji")
            {
                // Marked dead first, so the marker follows the cube the opponent died on.
                if (m[1] == "-1")
                    OnOpponentDied();
                EmojisManager.instance.ReceivedEmoji(int.Parse(m[1]));
            }
            else if (m[0] == "left")
            {
                EmojisManager.instance.OnOpponentPlayerDead();
                OnOpponentDied();
            }
        }
    }

    void OnOpponentDied()
    {
        opponentPlayer.died = true;
        HUDController.instance.opponentDiedSprite.SetActive(true);
    }
}
