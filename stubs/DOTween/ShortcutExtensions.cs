// Stands in for DOTween's shortcut methods (ShortcutExtensions and the UI and sprite modules), only
// those the game calls: each reads its start value when the tween starts and moves it to the end value.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		static Tweener Make(Component target, float duration, Action capture, Action<float> set)
		{
			return DOTween.Add(new Tweener(target, duration, capture, set));
		}

		static float Lerp(float a, float b, float k) { return a + (b - a) * k; }

		static Vector3 Lerp(Vector3 a, Vector3 b, float k) { return new Vector3(Lerp(a.x, b.x, k), Lerp(a.y, b.y, k), Lerp(a.z, b.z, k)); }

		public static Tweener DOMove(this Transform t, Vector3 to, float duration)
		{
			Vector3 from = to;
			return Make(t, duration, () => from = t.position, k => t.position = Lerp(from, to, k));
		}

		public static Tweener DOLocalMove(this Transform t, Vector3 to, float duration)
		{
			Vector3 from = to;
			return Make(t, duration, () => from = t.localPosition, k => t.localPosition = Lerp(from, to, k));
		}

		public static Tweener DOLocalMoveX(this Transform t, float to, float duration)
		{
			float from = to;
			return Make(t, duration, () => from = t.localPosition.x, k =>
			{
				Vector3 p = t.localPosition;
				p.x = Lerp(from, to, k);
				t.localPosition = p;
			});
		}

		// snapping rounds the value to whole units.
		public static Tweener DOLocalMoveY(this Transform t, float to, float duration, bool snapping = false)
		{
			float from = to;
			return Make(t, duration, () => from = t.localPosition.y, k =>
			{
				Vector3 p = t.localPosition;
				p.y = snapping ? MathF.Round(Lerp(from, to, k)) : Lerp(from, to, k);
				t.localPosition = p;
			});
		}

		// Fast turns each angle the short way round; FastBeyond360 turns by the whole difference (spins).
		public static Tweener DOLocalRotate(this Transform t, Vector3 to, float duration, RotateMode mode = RotateMode.Fast)
		{
			Vector3 from = to, by = Vector3.zero;
			return Make(t, duration, () =>
			{
				from = t.localEulerAngles;
				by = new Vector3(to.x - from.x, to.y - from.y, to.z - from.z);
				// Only Fast is special-cased here: every other RotateMode moves by the plain angle
				// difference. So LocalAxisAdd and WorldAxisAdd treat the value as a target, while
				// DOTween adds it to the current rotation.
				if (mode == RotateMode.Fast) by = new Vector3(Shortest(by.x), Shortest(by.y), Shortest(by.z));
			}, k => t.localEulerAngles = new Vector3(from.x + by.x * k, from.y + by.y * k, from.z + by.z * k));
		}

		static float Shortest(float degrees) { return (degrees % 360f + 540f) % 360f - 180f; }

		public static Tweener DOScale(this Transform t, Vector3 to, float duration)
		{
			Vector3 from = to;
			return Make(t, duration, () => from = t.localScale, k => t.localScale = Lerp(from, to, k));
		}

		public static Tweener DOScale(this Transform t, float to, float duration)
		{
			return t.DOScale(new Vector3(to, to, to), duration);
		}

		public static Tweener DOScaleX(this Transform t, float to, float duration)
		{
			float from = to;
			return Make(t, duration, () => from = t.localScale.x, k =>
			{
				Vector3 s = t.localScale;
				s.x = Lerp(from, to, k);
				t.localScale = s;
			});
		}

		public static Tweener DOAnchorPos(this RectTransform t, Vector2 to, float duration)
		{
			Vector2 from = to;
			return Make(t, duration, () => from = t.anchoredPosition,
				k => t.anchoredPosition = new Vector2(Lerp(from.x, to.x, k), Lerp(from.y, to.y, k)));
		}

		public static Tweener DOAnchorPosX(this RectTransform t, float to, float duration)
		{
			float from = to;
			return Make(t, duration, () => from = t.anchoredPosition.x,
				k => t.anchoredPosition = new Vector2(Lerp(from, to, k), t.anchoredPosition.y));
		}

		public static Tweener DOAnchorPosY(this RectTransform t, float to, float duration)
		{
			float from = to;
			return Make(t, duration, () => from = t.anchoredPosition.y,
				k => t.anchoredPosition = new Vector2(t.anchoredPosition.x, Lerp(from, to, k)));
		}

		public static Tweener DOFade(this Graphic g, float to, float duration)
		{
			float from = to;
			return Make(g, duration, () => from = g.color.a, k =>
			{
				Color c = g.color;
				c.a = Lerp(from, to, k);
				g.color = c;
			});
		}

		public static Tweener DOFade(this SpriteRenderer r, float to, float duration)
		{
			float from = to;
			return Make(r, duration, () => from = r.color.a, k =>
			{
				Color c = r.color;
				c.a = Lerp(from, to, k);
				r.color = c;
			});
		}

		// Types the text out: the first part of it grows with the tween.
		public static Tweener DOText(this Text text, string to, float duration)
		{
			return Make(text, duration, () => { }, k =>
				text.text = to.Substring(0, Math.Clamp((int)(to.Length * k), 0, to.Length)));
		}

		// Kills the tweens aimed at this component or its transform; complete jumps them to the end.
		public static int DOKill(this Component target, bool complete = false)
		{
			return DOTween.Kill(target, complete);
		}
	}
}
