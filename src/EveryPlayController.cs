/*
 * Connects the game flow to Everyplay recording: the record button appears when recording becomes
 * ready while the game waits to start, StartRecording begins a capture and starts the run, and
 * OnFinishGame stops it and attaches the score as meters metadata.
 */
using UnityEngine;

public class EveryPlayController : MonoBehaviour
{
    public static EveryPlayController instance;
    public GameObject recordButton;
    public GameObject recordingButton;

    public bool hasRecorded;

    public EveryPlayWidget widget;

    public static bool isRecording
    {
        get { return Everyplay.IsRecording(); }
    }

    void Start()
    {

        instance = this;
        // hasRecorded gates EveryPlayWidget and stays true for the rest of this controller's life
        // once a recording starts.
        hasRecorded = false;


        Everyplay.ReadyForRecording += OnReadyForRecording;

        // Covers the case where Everyplay was already ready before the handler was attached.
        if (Everyplay.IsReadyForRecording())
        {
            IsReadyForRecording();
        }
    }

    void OnDestroy()
    {
        Everyplay.ReadyForRecording -= OnReadyForRecording;
    }

    public void OnReadyForRecording(bool enabled)
    {
        if (enabled)
        {
            IsReadyForRecording();
        }
    }

    public void IsReadyForRecording()
    {
        if (GameController.instance.gState == GameController.GameState.WaitingToStart)
        {
            NGUITools.SetActive(recordButton, true);
        }
    }

    public void StartRecording()
    {
        hasRecorded = true;
        NGUITools.SetActive(recordButton, false);
        Everyplay.StartRecording();
        GameController.instance.StartMoving();
    }

    public void OnFinishGame()
    {
        if (isRecording)
        {
            Everyplay.StopRecording();
            Everyplay.SetMetadata("meters", ScoreManager.instance.currentScore.ToString());

        }
    }

    public void OnRestart()
    {
        // On restart the button shows whenever recording is supported, without the readiness or
        // game state check.
        if (Everyplay.IsRecordingSupported())
        {
            NGUITools.SetActive(recordButton, true);
        }
        else
        {
            NGUITools.SetActive(recordButton, false);
        }
    }
}
