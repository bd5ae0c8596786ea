using UnityEngine;

public enum HandPosition
{
    CENTER
}

/// <summary>
/// The pointing hand of the tutorial: shown over a target, or at its place on screen when the
/// target is null.
/// </summary>
public class TutorialHand : MonoBehaviour
{
    public static TutorialHand instance;

    public enum handState
    {
        HIDDEN,
        TAP
    }

    public GameObject hand;
    public Animation handAnimation;
    public handState state;

    void Awake()
    {
        instance = this;
    }

    public void SetHand(handState newState, HandPosition position, Transform target)
    {
        state = newState;
        hand.SetActive(newState != handState.HIDDEN);
        if (newState == handState.HIDDEN) return;

        if (target != null)
            hand.transform.position = target.position;
        else if (position == HandPosition.CENTER)
            hand.transform.localPosition = Vector3.zero;
        handAnimation.Play();
    }
}
