/*
 * A HUD button that slides vertically in and out together with its child animation.
 */
using UnityEngine;

public class OptionButtonWidget : WidgetBehaviour
{
    public Animation childAnimation;

    public override void ShowWidget()
    {
        // The tween is fetched on first use; only y changes, from -550 to -290, over 0.25 s.
        if (!mTween) mTween = GetComponent<TweenPosition>();
        mTween.enabled = true;
        mTween.from = new Vector3(mTween.from.x, -550, mTween.from.z);
        mTween.to = new Vector3(mTween.to.x, -290, mTween.to.z);
        // Setting value to from before ResetToBeginning puts the button at the start position
        // right away.
        mTween.value = mTween.from;

        mTween.duration = 0.25f;
        mTween.ResetToBeginning();
        mTween.PlayForward();
        if (childAnimation != null)
        {
            string clipName = childAnimation.clip.name;
            childAnimation[clipName].speed = 1;
            // ClampForever holds the last frame once the clip ends.
            childAnimation[clipName].wrapMode = WrapMode.ClampForever;
            childAnimation[clipName].normalizedTime = 0;
            childAnimation.Play();
        }
    }

    public override void CloseWidget()
    {
        if (!mTween) mTween = GetComponent<TweenPosition>();
        mTween.enabled = true;
        mTween.from = new Vector3(mTween.from.x, -290, mTween.from.z);
        mTween.to = new Vector3(mTween.to.x, -550, mTween.to.z);
        mTween.value = mTween.from;

        mTween.duration = 0.25f;
        mTween.ResetToBeginning();
        mTween.PlayForward();
        if (childAnimation != null)
        {
            string clipName = childAnimation.clip.name;
            // Closing plays the same clip backwards from its end, mirroring the reversed slide.
            childAnimation[clipName].speed = -1;
            childAnimation[clipName].wrapMode = WrapMode.ClampForever;
            childAnimation[clipName].normalizedTime = 1;
            childAnimation.Play();
        }
    }
}
