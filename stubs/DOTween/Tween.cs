// Stands in for DOTween's Tween and Tweener: one value moved from where it is when the tween starts
// (after its delay) to an end value, with an ease, loops and callbacks.
using System;
using UnityEngine;

namespace DG.Tweening
{
	public abstract class Tween
	{
		internal Component m_target;
		internal float m_delay, m_duration;
		internal int m_loops = 1;
		internal LoopType m_loopType;
		internal Ease m_ease;
		internal TweenCallback m_onPlay, m_onComplete;
		internal bool m_started, m_killed, m_nested;
		float m_elapsed;

		// One frame for a running tween that is not inside a sequence.
		internal void Advance(float dt)
		{
			m_elapsed += dt;
			if (m_elapsed < m_delay - DOTween.Eps) return;
			if (TargetLost()) { KillTween(false); return; }
			Start();
			if (m_killed) return;
			float time = Math.Max(m_elapsed - m_delay, 0f);
			if (m_loops >= 0 && time >= m_duration * m_loops - DOTween.Eps)
			{
				ApplyEnd();
				if (!m_killed) Finish();
			}
			else
				Apply(time);
		}

		// Reads the start value once, then fires OnPlay.
		internal void Start()
		{
			if (m_started) return;
			m_started = true;
			Capture();
			Fire(m_onPlay);
		}

		void Finish()
		{
			Fire(m_onComplete);
			m_killed = true;
		}

		internal void KillTween(bool complete)
		{
			if (m_killed) return;
			if (complete)
			{
				Start();
				if (!TargetLost()) ApplyEnd();
				if (!m_killed) { Finish(); return; }
			}
			m_killed = true;
		}

		internal static void Fire(TweenCallback callback)
		{
			if (callback != null) callback();
		}

		internal bool TargetLost() { return !ReferenceEquals(m_target, null) && m_target == null; }

		internal virtual bool Aims(Component target) { return !ReferenceEquals(m_target, null) && ReferenceEquals(m_target, target); }

		internal abstract void Capture();
		// Sets the state at that time since the start (the delay not counted), before the end.
		internal abstract void Apply(float time);
		internal abstract void ApplyEnd();
	}

	public class Tweener : Tween
	{
		readonly Action m_capture;
		readonly Action<float> m_set;

		// capture reads the start value; set writes start + (end - start) * k.
		internal Tweener(Component target, float duration, Action capture, Action<float> set)
		{
			m_target = target;
			m_duration = duration;
			m_capture = capture;
			m_set = set;
		}

		internal override void Capture() { m_capture(); }

		internal override void Apply(float time)
		{
			if (m_duration <= 0f) { m_set(DOTween.Evaluate(m_ease, 1f)); return; }
			int loop = (int)(time / m_duration);
			float p = (time - loop * m_duration) / m_duration;
			if (m_loopType == LoopType.Yoyo && loop % 2 == 1) p = 1f - p;
			m_set(DOTween.Evaluate(m_ease, p));
		}

		// A Yoyo with an even number of loops ends back at the start.
		internal override void ApplyEnd()
		{
			bool back = m_loopType == LoopType.Yoyo && m_loops > 0 && m_loops % 2 == 0;
			m_set(DOTween.Evaluate(m_ease, back ? 0f : 1f));
		}
	}
}
