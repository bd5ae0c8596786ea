// Stands in for Unity's uGUI (UnityEngine.UI) and UnityEvent (UnityEngine.Events): the widgets the game's
// later screens use, with the alpha fades, native sizes and vertical layout they rely on.
using System.Collections.Generic;
using DG.Tweening;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) => listeners.Add(call);
		public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	public class CanvasRenderer : Component
	{
		float alpha = 1f;
		public void SetAlpha(float a) => alpha = a;
		public float GetAlpha() => alpha;
	}

	[RequireComponent(typeof(RectTransform), typeof(CanvasRenderer))]
	public class Graphic : MonoBehaviour
	{
		public CanvasRenderer canvasRenderer => GetComponent<CanvasRenderer>();
		public RectTransform rectTransform => (RectTransform)transform;

		// Fades the renderer's alpha to alpha over duration seconds; a new fade replaces a running one.
		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
		{
			CanvasRenderer r = canvasRenderer;
			DOTween.Kill(r, false);
			DOTween.Start(r, duration, () => { float a = r.GetAlpha(); return p => r.SetAlpha(a + (alpha - a) * p); }, ignoreTimeScale).SetEase(Ease.Linear);
		}
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Image : Graphic
	{
		public Sprite sprite;

		public void SetNativeSize()
		{
			if (sprite != null) rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
		}
	}

	public class Button : MonoBehaviour
	{
		public bool interactable = true;
		public UnityEvent onClick = new UnityEvent();
	}

	public class Slider : MonoBehaviour
	{
		public float value;
	}

	public class InputField : MonoBehaviour
	{
		public string text = "";
	}

	// Stacks its active children top-down by their heights, spacing apart, every frame.
	public class VerticalLayoutGroup : MonoBehaviour
	{
		public float spacing;

		void Update()
		{
			float y = 0f;
			foreach (Transform child in transform)
			{
				RectTransform rt = child.GetComponent<RectTransform>();
				if (rt == null || !child.gameObject.activeSelf) continue;
				rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, -y);
				y += rt.sizeDelta.y + spacing;
			}
		}
	}
}
