// Stands in for NGUI (global namespace): labels, sprites and textures, the position/scale/colour tweens
// that run over their duration each frame, NGUITools.SetActive, UICamera.currentCamera and UIPlayAnimation.
// NGUI's Localization.Get lives in Localization.cs.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UISprite : UIWidget
{
	public string spriteName;
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

// Plays while enabled, after delay, from `from` (factor 0) to `to` (factor 1) over duration in unscaled time;
// Once stops itself at the end, Loop starts over, PingPong turns back.
public abstract class UITweener : MonoBehaviour
{
	public enum Style { Once, Loop, PingPong }

	public Style style;
	public float duration = 1f;
	public float delay;
	float factor, waited;
	int direction = 1;

	public void ResetToBeginning()
	{
		factor = direction > 0 ? 0f : 1f;
		waited = 0f;
		Apply(factor);
	}

	public void PlayForward()
	{
		direction = 1;
		enabled = true;
	}

	void Update()
	{
		float dt = Time.unscaledDeltaTime;
		if (waited < delay) { waited += dt; return; }
		factor += direction * dt / Mathf.Max(duration, 1e-4f);
		bool ended = direction > 0 ? factor >= 1f : factor <= 0f;
		if (ended && style == Style.Loop) factor -= direction;
		else if (ended && style == Style.PingPong) { factor = Mathf.Clamp01(factor); direction = -direction; }
		Apply(Mathf.Clamp01(factor));
		if (ended && style == Style.Once) enabled = false;
	}

	protected abstract void Apply(float f);
}

public class TweenPosition : UITweener
{
	public Vector3 from, to;
	public Vector3 value { get => transform.localPosition; set => transform.localPosition = value; }
	protected override void Apply(float f) => value = Vector3.LerpUnclamped(from, to, f);
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one, to = Vector3.one;
	protected override void Apply(float f) => transform.localScale = Vector3.LerpUnclamped(from, to, f);
}

// Tints the widget on its object, or else the object's renderer material.
public class TweenColor : UITweener
{
	public Color from = Color.white, to = Color.white;

	protected override void Apply(float f)
	{
		Color c = Color.Lerp(from, to, f);
		UIWidget w = GetComponent<UIWidget>();
		if (w != null) w.color = c;
		else if (GetComponent<Renderer>() != null) GetComponent<Renderer>().material.color = c;
	}
}

public static class NGUITools
{
	public static void SetActive(GameObject go, bool state)
	{
		if (go != null) go.SetActive(state);
	}
}

// Sits on the UI camera; the last one to wake is the camera UI events come through.
public class UICamera : MonoBehaviour
{
	public static Camera currentCamera;

	void Awake()
	{
		currentCamera = GetComponent<Camera>();
	}
}

// Plays clipName of target (its own Animation when unset) forwards or backwards from the matching end;
// with onlyIfDifferent a clip already playing that way is left alone.
public class UIPlayAnimation : MonoBehaviour
{
	public Animation target;
	public string clipName;

	public void Play(bool forward, bool onlyIfDifferent)
	{
		Animation anim = target != null ? target : GetComponent<Animation>();
		string clip = string.IsNullOrEmpty(clipName) ? anim.clip.name : clipName;
		AnimationState s = anim[clip];
		float speed = forward ? 1f : -1f;
		if (onlyIfDifferent && anim.IsPlaying(clip) && s.speed == speed) return;
		s.speed = speed;
		s.normalizedTime = forward ? 0f : 1f;
		anim.Play(clip);
	}
}
