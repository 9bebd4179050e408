// Stands in for DOTween's Sequence: tweens, callbacks and pauses played one after another.
// Loops restart from the beginning (the code loops sequences only with Restart); a nested tween's
// own delay and loops are not used by the code and are left out.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public sealed class Sequence : Tween
	{
		// One step: a tween or a callback at its start time.
		class Item
		{
			public float start;
			public Tween tween;
			public TweenCallback callback;
			public bool begun, done;
		}

		readonly List<Item> m_items = new List<Item>();
		int m_pass;

		internal Sequence() { }

		internal void Add(Tween tween, TweenCallback callback, float length)
		{
			if (tween != null) tween.m_nested = true;
			if (tween != null || callback != null) m_items.Add(new Item { start = m_duration, tween = tween, callback = callback });
			m_duration += length;
		}

		internal override bool Aims(Component target)
		{
			if (base.Aims(target)) return true;
			foreach (Item item in m_items)
				if (item.tween != null && item.tween.Aims(target)) return true;
			return false;
		}

		internal override void Capture() { }

		internal override void Apply(float time) { Run(time, false); }

		internal override void ApplyEnd()
		{
			Run((m_loops < 0 ? m_pass + 1 : m_loops) * m_duration, true);
		}

		// Plays pass after pass up to the time; toEnd stays on the pass that ends there.
		void Run(float time, bool toEnd)
		{
			while (!m_killed)
			{
				float passEnd = (m_pass + 1) * m_duration;
				bool passDone = time >= passEnd - DOTween.Eps;
				Play(passDone ? m_duration : time - m_pass * m_duration);
				if (m_killed || !passDone || (toEnd && time <= passEnd) || m_duration <= 0f) return;
				m_pass++;
				Rewind();
			}
		}

		// Plays this pass's steps up to the local time, in order.
		void Play(float local)
		{
			foreach (Item item in m_items)
			{
				if (item.done) continue;
				if (local < item.start - DOTween.Eps) return;
				if (item.callback != null)
				{
					item.done = true;
					Fire(item.callback);
				}
				else
				{
					Tween t = item.tween;
					if (t.TargetLost()) { m_killed = true; return; }
					if (!item.begun) { item.begun = true; t.Start(); }
					if (local >= item.start + t.m_duration - DOTween.Eps) { item.done = true; t.ApplyEnd(); Fire(t.m_onComplete); }
					else t.Apply(Math.Max(local - item.start, 0f));
				}
				if (m_killed) return;
			}
		}

		// Back to the start for the next loop: steps undone last to first.
		void Rewind()
		{
			for (int i = m_items.Count - 1; i >= 0; i--)
			{
				Item item = m_items[i];
				if (item.tween != null && item.begun && !item.tween.TargetLost()) item.tween.Apply(0f);
				item.begun = item.done = false;
			}
		}
	}
}
