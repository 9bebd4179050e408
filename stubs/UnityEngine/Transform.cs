// Stands in for UnityEngine.Transform and RectTransform: hierarchy, sibling order, Find by path,
// local and world position, rotation and scale; a RectTransform's anchoredPosition is its local x/y.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Vector3 m_localPosition = Vector3.zero;
		internal Quaternion m_localRotation = Quaternion.identity;
		internal Vector3 m_localScale = Vector3.one;
		internal Transform m_parent;
		internal readonly List<Transform> m_children = new List<Transform>();

		internal Transform() { }

		public Transform parent { get { return m_parent; } set { SetParent(value); } }

		public int childCount { get { return m_children.Count; } }
		public Transform GetChild(int index) { return m_children[index]; }
		public IEnumerator GetEnumerator() { return m_children.ToArray().GetEnumerator(); }

		public void SetParent(Transform p) { SetParent(p, true); }

		/// <summary>Moves under p (null: to the root), last among its siblings; keeps the world pose if asked.</summary>
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (ReferenceEquals(p, m_parent)) return;
			for (Transform t = p; t != null; t = t.m_parent)
				if (ReferenceEquals(t, this)) { Engine.Log("error: cannot parent '" + name + "' under itself"); return; }
			Vector3 wp = position;
			Quaternion wr = rotation;
			Vector3 ws = lossyScale;
			bool before = gameObject.activeInHierarchy;
			if (m_parent != null) m_parent.m_children.Remove(this);
			m_parent = p;
			if (p != null) p.m_children.Add(this);
			if (worldPositionStays)
			{
				rotation = wr;
				position = wp;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				m_localScale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
			}
			gameObject.HierarchyActiveChanged(before);
		}

		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				Transform next = null;
				foreach (Transform child in t.m_children)
					if (child.name == part) { next = child; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}

		/// <summary>
		/// A root object always reports index 0 and is ignored by SetSiblingIndex, unlike Unity,
		/// which orders root objects among the scene's roots.
		/// </summary>
		public int GetSiblingIndex() { return m_parent == null ? 0 : m_parent.m_children.IndexOf(this); }
		public void SetAsFirstSibling() { SetSiblingIndex(0); }
		public void SetAsLastSibling() { if (m_parent != null) SetSiblingIndex(m_parent.m_children.Count - 1); }

		public void SetSiblingIndex(int index)
		{
			if (m_parent == null) return;
			List<Transform> s = m_parent.m_children;
			s.Remove(this);
			s.Insert(Mathf.Clamp(index, 0, s.Count), this);
		}

		public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }
		public Quaternion localRotation { get { return m_localRotation; } set { m_localRotation = value; } }
		public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }
		public Vector3 localEulerAngles { get { return m_localRotation.eulerAngles; } set { m_localRotation = Quaternion.Euler(value); } }

		public Vector3 position
		{
			get { return m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
			set { m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
			set { m_localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

		public Vector3 lossyScale
		{
			get { return m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale); }
		}

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 w = m_localPosition + m_localRotation * Vector3.Scale(m_localScale, p);
			return m_parent == null ? w : m_parent.TransformPoint(w);
		}

		public Vector3 InverseTransformPoint(Vector3 w)
		{
			Vector3 p = m_parent == null ? w : m_parent.InverseTransformPoint(w);
			p = Quaternion.Inverse(m_localRotation) * (p - m_localPosition);
			return new Vector3(Div(p.x, m_localScale.x), Div(p.y, m_localScale.y), Div(p.z, m_localScale.z));
		}
	}

	public sealed class RectTransform : Transform
	{
		Vector2 m_sizeDelta = new Vector2(100f, 100f);

		internal RectTransform() { }

		public Vector2 anchoredPosition
		{
			get { return new Vector2(m_localPosition.x, m_localPosition.y); }
			set { m_localPosition = new Vector3(value.x, value.y, m_localPosition.z); }
		}

		public Vector2 sizeDelta { get { return m_sizeDelta; } set { m_sizeDelta = value; } }

		/// <summary>The local rectangle around the (centre) pivot.</summary>
		public Rect rect { get { return new Rect(-m_sizeDelta.x / 2f, -m_sizeDelta.y / 2f, m_sizeDelta.x, m_sizeDelta.y); } }
	}
}
