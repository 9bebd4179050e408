// Stands in for DOTween's static entry (DG.Tweening.DOTween) and its small enums and callback type.
// The engine stand-in drives it: Advance once a frame after Update, ResetAll between tests.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	// OutQuad is the curve of a tween that names none.
	public enum Ease { OutQuad, Linear, InBack, OutBack, InOutQuart, OutQuart, InOutSine, OutSine }

	public enum LoopType { Restart, Yoyo }

	// Fast takes the shortest way to the angles; FastBeyond360 turns by the full difference.
	public enum RotateMode { Fast, FastBeyond360 }

	public static class DOTween
	{
		// Frame times add up with rounding errors: a step this close to its time counts as reached.
		internal const float Eps = 1e-4f;

		// Tweens in creation order; killed ones and those put into a sequence leave at the end of a step.
		static readonly List<Tween> s_tweens = new List<Tween>();

		public static Sequence Sequence()
		{
			return Add(new Sequence());
		}

		internal static T Add<T>(T t) where T : Tween
		{
			s_tweens.Add(t);
			return t;
		}

		// Tweens made during this step (say in an OnComplete) start on the next one.
		internal static void Advance(float dt)
		{
			int count = s_tweens.Count;
			for (int i = 0; i < count && i < s_tweens.Count; i++)
				if (!s_tweens[i].m_killed && !s_tweens[i].m_nested) s_tweens[i].Advance(dt);
			s_tweens.RemoveAll(t => t.m_killed || t.m_nested);
		}

		internal static void ResetAll()
		{
			foreach (Tween t in s_tweens) t.m_killed = true;
			s_tweens.Clear();
		}

		// Kills the running tweens (and sequences holding a tween) aimed at the component or its transform.
		internal static int Kill(Component target, bool complete)
		{
			int killed = 0;
			foreach (Tween t in s_tweens.ToArray())
			{
				if (t.m_killed || t.m_nested || !(t.Aims(target) || t.Aims(target.transform))) continue;
				t.KillTween(complete);
				killed++;
			}
			return killed;
		}

		internal static float Evaluate(Ease ease, float p)
		{
			const float c1 = 1.70158f, c3 = c1 + 1f;
			switch (ease)
			{
				case Ease.Linear: return p;
				case Ease.InBack: return c3 * p * p * p - c1 * p * p;
				case Ease.OutBack: { float q = p - 1f; return 1f + c3 * q * q * q + c1 * q * q; }
				case Ease.OutQuart: { float q = 1f - p; return 1f - q * q * q * q; }
				case Ease.InOutQuart: { if (p < 0.5f) return 8f * p * p * p * p; float q = 2f - 2f * p; return 1f - q * q * q * q / 2f; }
				case Ease.OutSine: return MathF.Sin(p * MathF.PI / 2f);
				case Ease.InOutSine: return (1f - MathF.Cos(p * MathF.PI)) / 2f;
				default: return 1f - (1f - p) * (1f - p);
			}
		}
	}
}
