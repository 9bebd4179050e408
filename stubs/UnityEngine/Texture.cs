// Stand-in for UnityEngine textures and sprites: Texture, Texture2D, RenderTexture, Sprite, ImageConversion
// and their enums. Textures keep only size, name and settings; no pixels are stored or computed.
namespace UnityEngine
{
	public enum TextureFormat { ARGB32 = 5 }
	public enum TextureWrapMode { Repeat, Clamp }
	public enum FilterMode { Point, Bilinear }
	public enum RenderTextureFormat { RGB565 = 4 }
	public enum SpriteMeshType { FullRect, Tight }

	public class Texture : Object
	{
		protected int m_Width;
		protected int m_Height;

		protected Texture() {}

		public int width { get { return m_Width; } }
		public int height { get { return m_Height; } }
		public FilterMode filterMode { get; set; }
		public TextureWrapMode wrapMode { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			m_Width = width;
			m_Height = height;
			filterMode = FilterMode.Bilinear;
		}

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height) {}

		// Would copy the pixels of RenderTexture.active (the screen when null); the stand-in keeps none.
		public void ReadPixels(Rect source, int destX, int destY) {}
	}

	public static class ImageConversion
	{
		// A JPEG holding only the frame header (SOF0 with the texture's size), no image data.
		public static byte[] EncodeToJPG(this Texture2D tex, int quality)
		{
			return new byte[] {
				0xFF, 0xD8,
				0xFF, 0xC0, 0, 17, 8,
				(byte)(tex.height >> 8), (byte)tex.height, (byte)(tex.width >> 8), (byte)tex.width,
				3, 1, 0x11, 0, 2, 0x11, 0, 3, 0x11, 0,
				0xFF, 0xD9 };
		}
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth)
		{
			m_Width = width;
			m_Height = height;
		}

		public bool autoGenerateMips { get; set; }

		// What ReadPixels reads from; null is the screen.
		public static RenderTexture active { get; set; }

		public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
		{
			return new RenderTexture(width, height, depthBuffer);
		}

		// The temporary is not reused; it is destroyed at the end of the frame.
		public static void ReleaseTemporary(RenderTexture temp)
		{
			if (temp != null)
				Object.Destroy(temp);
		}
	}

	public class Sprite : Object
	{
		private Sprite() {}

		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Rect textureRect { get { return rect; } }
		public bool packed { get { return false; } }
		// In pixels from the rect's bottom-left corner.
		public Vector2 pivot { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return Create(texture, rect, pivot, 100f, 0, SpriteMeshType.Tight);
		}

		// pivot is normalized (0..1) in the rect. The sprite takes the texture's name.
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType)
		{
			Sprite s = new Sprite();
			s.texture = texture;
			s.rect = rect;
			s.pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
			s.name = texture != null ? texture.name : "";
			return s;
		}
	}
}
