using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

/// <summary>
/// Sends the game's analytics events.
/// </summary>
public class GAController : MonoBehaviour
{
    public static GAController instance;

    void Awake()
    {
        instance = this;
    }

    public void OnFinishPlay(GameType type)
    {
        Analytics.CustomEvent("Finish Play", new Dictionary<string, object>
        {
            { "gameType", type.ToString() },
            { "score", ScoreManager.instance.currentScore },
            { "bestScore", ScoreManager.instance.bestScore }
        });
    }

    /// <summary>
    /// Steps are reported only while the tutorial (the first quest) is not completed.
    /// </summary>
    public void OnTutorialStep(int step, string part)
    {
        if (!MissionsManager.instance.tutorial) return;
        Analytics.CustomEvent("Tutorial Step", new Dictionary<string, object>
        {
            { "step", step },
            { "part", part }
        });
    }
}
