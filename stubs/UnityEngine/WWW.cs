// Stand-in for UnityEngine.WWW (file:// URLs only): reads the file at once and reports done on the next frame.
// Textures take their width and height from the PNG (IHDR) or JPEG (SOF0/SOF2) header; no pixels are decoded.
using System;
using System.IO;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		private readonly int m_Frame;
		private readonly string m_Name;

		public WWW(string url)
		{
			m_Frame = Time.frameCount;
			if (!url.StartsWith("file://", StringComparison.Ordinal))
			{
				error = "unsupported url: " + url;
				return;
			}
			string path = url.Substring("file://".Length);
			string root = Application.streamingAssetsPath + "/";
			m_Name = path.StartsWith(root, StringComparison.Ordinal) ? path.Substring(root.Length) : Path.GetFileName(path);
			if (File.Exists(path))
				bytes = File.ReadAllBytes(path);
			else
				error = "file not found: " + path;
		}

		public bool isDone { get { return Time.frameCount > m_Frame; } }
		public override bool keepWaiting { get { return !isDone; } }
		public string error { get; private set; }
		public byte[] bytes { get; private set; }

		// A new texture on each read, sized from the image header and named by the path under
		// StreamingAssets (or the file name).
		public Texture2D texture
		{
			get
			{
				int w = 0, h = 0;
				if (bytes != null)
					ReadSize(bytes, out w, out h);
				Texture2D tex = new Texture2D(w, h);
				tex.name = m_Name;
				return tex;
			}
		}

		public Texture2D textureNonReadable { get { return texture; } }

		public void Dispose() { bytes = null; }

		internal static void ReadSize(byte[] b, out int width, out int height)
		{
			width = height = 0;
			if (b.Length >= 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G' && b[12] == 'I' && b[13] == 'H' && b[14] == 'D' && b[15] == 'R')
			{
				width = (b[16] << 24) | (b[17] << 16) | (b[18] << 8) | b[19];
				height = (b[20] << 24) | (b[21] << 16) | (b[22] << 8) | b[23];
				return;
			}
			if (b.Length < 4 || b[0] != 0xFF || b[1] != 0xD8)
				return;
			int i = 2;
			while (i + 3 < b.Length)
			{
				if (b[i] != 0xFF) return;
				byte m = b[i + 1];
				if (m == 0xFF) { i++; continue; }
				if (m == 0x01 || (m >= 0xD0 && m <= 0xD7)) { i += 2; continue; }
				if ((m == 0xC0 || m == 0xC2) && i + 8 < b.Length)
				{
					height = (b[i + 5] << 8) | b[i + 6];
					width = (b[i + 7] << 8) | b[i + 8];
					return;
				}
				if (m == 0xD9 || m == 0xDA) return;
				i += 2 + ((b[i + 2] << 8) | b[i + 3]);
			}
		}
	}
}
