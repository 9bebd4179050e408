// Stands in for DOTween's tween settings and controls (TweenSettingsExtensions, TweenExtensions):
// delay, target, ease, loops, callbacks, sequence building, Play, Kill and WaitForCompletion.
using UnityEngine;

namespace DG.Tweening
{
	public static class TweenSettingsExtensions
	{
		public static T SetDelay<T>(this T t, float delay) where T : Tween { t.m_delay = delay; return t; }

		// The component a DOKill on it (or on its transform) kills this tween by.
		public static T SetTarget<T>(this T t, Component target) where T : Tween { t.m_target = target; return t; }

		public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.m_ease = ease; return t; }

		// -1 loops for ever.
		public static T SetLoops<T>(this T t, int loops) where T : Tween { t.m_loops = loops; return t; }

		public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
		{
			t.m_loops = loops;
			t.m_loopType = loopType;
			return t;
		}

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.m_onComplete = action; return t; }

		// Fires once, when the tween first starts (after its delay, or when its sequence reaches it).
		public static T OnPlay<T>(this T t, TweenCallback action) where T : Tween { t.m_onPlay = action; return t; }

		public static Sequence Append(this Sequence s, Tween t) { s.Add(t, null, t.m_duration); return s; }

		public static Sequence AppendCallback(this Sequence s, TweenCallback callback) { s.Add(null, callback, 0f); return s; }

		public static Sequence AppendInterval(this Sequence s, float interval) { s.Add(null, null, interval); return s; }
	}

	public static class TweenExtensions
	{
		// Tweens play as soon as they are made, so this only hands the tween back.
		public static T Play<T>(this T t) where T : Tween { return t; }

		// Stops where it is; complete jumps to the end and fires OnComplete. A null tween is ignored.
		public static void Kill(this Tween t, bool complete = false)
		{
			if (t != null) t.KillTween(complete);
		}

		public static CustomYieldInstruction WaitForCompletion(this Tween t) { return new TweenWait(t); }

		// Waits until the tween has completed or been killed.
		class TweenWait : CustomYieldInstruction
		{
			readonly Tween m_tween;

			public TweenWait(Tween tween) { m_tween = tween; }

			public override bool keepWaiting { get { return !m_tween.m_killed; } }
		}
	}
}
