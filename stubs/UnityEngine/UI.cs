// Stand-in for UnityEngine.UI graphics (Graphic, MaskableGraphic, Image, RawImage, Text) and
// UnityEngine.EventSystems.UIBehaviour. Nothing is drawn: graphics keep their colour, sprite or texture and size.
using System.Collections;
using UnityEngine.EventSystems;

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		protected UIBehaviour() {}

		public virtual bool IsActive() { return isActiveAndEnabled; }
	}
}

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : UIBehaviour
	{
		private Coroutine m_Fade;

		public Color color { get; set; } = Color.white;
		public bool raycastTarget { get; set; } = true;
		public RectTransform rectTransform { get { return transform as RectTransform; } }

		// Fades color.a to alpha over duration (at once when the duration is 0 or the graphic is inactive).
		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
		{
			if (m_Fade != null)
				StopCoroutine(m_Fade);
			m_Fade = null;
			if (duration <= 0f || !isActiveAndEnabled)
				SetAlpha(alpha);
			else
				m_Fade = StartCoroutine(Fade(alpha, duration));
		}

		private IEnumerator Fade(float alpha, float duration)
		{
			float from = color.a;
			float t = 0f;
			while (t < duration)
			{
				yield return null;
				t += Time.deltaTime;
				SetAlpha(from + (alpha - from) * System.Math.Min(t / duration, 1f));
			}
			m_Fade = null;
		}

		private void SetAlpha(float a)
		{
			Color c = color;
			c.a = a;
			color = c;
		}
	}

	public abstract class MaskableGraphic : Graphic {}

	public class Image : MaskableGraphic
	{
		public Sprite sprite { get; set; }

		// Size in pixels of the sprite's rect.
		public void SetNativeSize()
		{
			if (sprite != null)
				rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
		}
	}

	public class RawImage : MaskableGraphic
	{
		public Texture texture { get; set; }

		public void SetNativeSize()
		{
			if (texture != null)
				rectTransform.sizeDelta = new Vector2(texture.width, texture.height);
		}
	}

	public class Text : MaskableGraphic
	{
		public string text { get; set; }
	}
}
