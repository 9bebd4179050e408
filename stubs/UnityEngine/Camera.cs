// Stand-in for UnityEngine.Camera and CameraClearFlags: an orthographic camera that maps screen pixels and
// world units (Screen.height / (2 * orthographicSize) pixels per unit, its x,y at the screen centre); z is kept.
namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2 }

	public class Camera : Behaviour
	{
		public bool orthographic { get; set; } = true;
		public float orthographicSize { get; set; } = 5.68f;
		public Color backgroundColor { get; set; }
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.SolidColor;
		public RenderTexture targetTexture { get; set; }

		// The enabled camera on an active object tagged "MainCamera" (the first one made).
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.Objects)
				{
					if (!go.activeInHierarchy || go.tag != "MainCamera")
						continue;
					Camera cam = go.GetComponent<Camera>();
					if (cam != null && cam.enabled)
						return cam;
				}
				return null;
			}
		}

		// Draws nothing: no pixels are computed.
		public void Render() {}

		private float PixelsPerUnit { get { return Screen.height / (2f * orthographicSize); } }

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 cam = transform.position;
			return new Vector3((position.x - cam.x) * PixelsPerUnit + Screen.width / 2f,
				(position.y - cam.y) * PixelsPerUnit + Screen.height / 2f, position.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 cam = transform.position;
			return new Vector3((position.x - Screen.width / 2f) / PixelsPerUnit + cam.x,
				(position.y - Screen.height / 2f) / PixelsPerUnit + cam.y, position.z);
		}
	}
}
