// Stand-in for UnityEngine.UI mesh effects: BaseMeshEffect, VertexHelper and UIVertex.
// VertexHelper holds a triangle list of UIVertex (3 per triangle); nothing is rendered.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public struct UIVertex
	{
		public Vector3 position;
		public Color32 color;
	}
}

namespace UnityEngine.UI
{
	public abstract class BaseMeshEffect : UIBehaviour
	{
		protected BaseMeshEffect() {}

		public abstract void ModifyMesh(VertexHelper vh);
	}

	public class VertexHelper
	{
		private readonly List<UIVertex> m_Verts = new List<UIVertex>();

		public int currentVertCount { get { return m_Verts.Count; } }

		public void Clear() { m_Verts.Clear(); }

		// Fills stream with the triangle list.
		public void GetUIVertexStream(List<UIVertex> stream)
		{
			stream.Clear();
			stream.AddRange(m_Verts);
		}

		public void AddUIVertexTriangleStream(List<UIVertex> verts) { m_Verts.AddRange(verts); }
	}
}
