// Stands in for DOTween (DG.Tweening): the DO... shortcuts the game calls, easing, delays, callbacks and
// DOKill; tweens advance once per engine frame (Engine.OnFrame) and are dropped by Engine.OnReset.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	/// <summary>
	/// This stub knows only these four eases; DOTween's Ease enum has many more.
	/// </summary>
	public enum Ease { Linear, OutQuad, InBounce, OutBounce }

	public class Tweener
	{
		internal object target;
		internal float duration, delay, elapsed;
		internal bool ignoreTimeScale;
		internal Ease ease = Ease.OutQuad;
		internal AnimationCurve curve;
		internal TweenCallback onComplete;
		internal Func<Action<float>> begin;
		Action<float> apply;

		// Moves the tween on by dt seconds; true once it has finished.
		internal bool Step(float dt, bool complete)
		{
			elapsed += dt;
			if (!complete && elapsed < delay) return false;
			if (apply == null) apply = begin();
			float p = complete || duration <= 0f ? 1f : Mathf.Clamp01((elapsed - delay) / duration);
			apply(Eased(p));
			return p >= 1f;
		}

		float Eased(float p)
		{
			if (curve != null) return curve.Evaluate(p);
			switch (ease)
			{
				case Ease.InBounce: return 1f - Bounce(1f - p);
				case Ease.OutBounce: return Bounce(p);
				case Ease.Linear: return p;
				default: return p * (2f - p);
			}
		}

		static float Bounce(float p)
		{
			const float k = 7.5625f, d = 2.75f;
			if (p < 1f / d) return k * p * p;
			if (p < 2f / d) { p -= 1.5f / d; return k * p * p + 0.75f; }
			if (p < 2.5f / d) { p -= 2.25f / d; return k * p * p + 0.9375f; }
			p -= 2.625f / d;
			return k * p * p + 0.984375f;
		}
	}

	public static class DOTween
	{
		static readonly List<Tweener> running = new List<Tweener>();

		static DOTween()
		{
			Engine.OnFrame += Update;
			Engine.OnReset += running.Clear;
		}

		internal static Tweener Start(object target, float duration, Func<Action<float>> begin, bool ignoreTimeScale = false)
		{
			Tweener t = new Tweener { target = target, duration = duration, begin = begin, ignoreTimeScale = ignoreTimeScale };
			running.Add(t);
			return t;
		}

		internal static int Kill(object target, bool complete)
		{
			int n = 0;
			foreach (Tweener t in running.ToArray())
			{
				if (t.target != target || !running.Remove(t)) continue;
				n++;
				if (complete) { t.Step(0f, true); Done(t); }
			}
			return n;
		}

		static void Update()
		{
			foreach (Tweener t in running.ToArray())
			{
				if (!running.Contains(t)) continue;
				if (t.target is UnityEngine.Object o && o == null) { running.Remove(t); continue; }
				if (!t.Step(t.ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime, false)) continue;
				running.Remove(t);
				Done(t);
			}
		}

		static void Done(Tweener t)
		{
			try { t.onComplete?.Invoke(); }
			catch (Exception e) { Engine.Fail(e); }
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tweener { t.ease = ease; t.curve = null; return t; }
		public static T SetEase<T>(this T t, AnimationCurve curve) where T : Tweener { t.curve = curve; return t; }
		public static T SetDelay<T>(this T t, float delay) where T : Tweener { t.delay = delay; return t; }
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tweener { t.onComplete = action; return t; }
	}

	public static class ShortcutExtensions
	{
		public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
			DOTween.Start(target, duration, () => { Vector3 a = target.localScale; return p => target.localScale = Vector3.LerpUnclamped(a, endValue, p); });

		// Shakes the scale out by punch and back, vibrato times, ending where it started;
		// elasticity (0..1) is how far each swing goes past the start on the way back.
		public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f) =>
			DOTween.Start(target, duration, () =>
			{
				Vector3 a = target.localScale;
				return p =>
				{
					float s = Mathf.Sin(p * Mathf.PI * Mathf.Max(1, vibrato));
					if (s < 0f) s *= Mathf.Clamp01(elasticity);
					target.localScale = a + punch * (s * (1f - p));
				};
			});

		public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration) =>
			DOTween.Start(target, duration, () =>
			{
				float a = target.anchoredPosition.y;
				return p => target.anchoredPosition = new Vector2(target.anchoredPosition.x, a + (endValue - a) * p);
			});

		public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration) =>
			DOTween.Start(target, duration, () => { Vector2 a = target.sizeDelta; return p => target.sizeDelta = a + (endValue - a) * p; });

		public static Tweener DOValue(this Slider target, float endValue, float duration) =>
			DOTween.Start(target, duration, () => { float a = target.value; return p => target.value = a + (endValue - a) * p; });
	}
}
