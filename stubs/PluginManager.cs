// Stands in for the studio SDK's native bridge (not rebuilt): billing answers unpaid, the photo
// permission is granted, saving to the photo album writes a file in a folder, alerts are logged.
using System;
using System.IO;
using UnityEngine;

public class PluginManager
{
	static PluginManager s_instance;

	public static PluginManager Instance
	{
		get
		{
			if (s_instance == null) s_instance = new PluginManager();
			return s_instance;
		}
	}

	// Answers RequestPermission.
	public Action<bool> OnPermissionAction;
	public event Action OnImageSaveFailed;
	public event Action OnImageSaveSuccessed;

	public readonly SharePlugin sharePlugin;
	public readonly InternalSDK internalSDk = new InternalSDK();

	bool m_permissionDenied;

	PluginManager() { sharePlugin = new SharePlugin(this); }

	// Nothing is bought here: ads are never removed by a purchase.
	public bool IsAdRemovedByIAP { get { return false; } }

	public void SetPermissionDeniedForTest(bool denied) { m_permissionDenied = denied; }

	public void RequestPermission()
	{
		if (OnPermissionAction != null) OnPermissionAction(!m_permissionDenied);
	}

	public class SharePlugin
	{
		readonly PluginManager m_owner;

		// The folder that stands for the phone's photo albums; each album is a folder in it.
		public string albumRoot = Path.Combine(Path.GetTempPath(), "PhotoAlbums");

		internal SharePlugin(PluginManager owner) { m_owner = owner; }

		public void SaveImage(string album, byte[] bytes, int length)
		{
			try
			{
				string folder = Path.Combine(albumRoot, album);
				Directory.CreateDirectory(folder);
				int n = 1;
				while (File.Exists(Path.Combine(folder, "image" + n + ".jpg"))) n++;
				string path = Path.Combine(folder, "image" + n + ".jpg");
				using (FileStream file = new FileStream(path, FileMode.CreateNew)) file.Write(bytes, 0, length);
				Engine.Log("image saved " + path);
			}
			catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException)
			{
				Engine.Log("image save failed: " + e.Message);
				if (m_owner.OnImageSaveFailed != null) m_owner.OnImageSaveFailed();
				return;
			}
			if (m_owner.OnImageSaveSuccessed != null) m_owner.OnImageSaveSuccessed();
		}
	}

	public class InternalSDK
	{
		public void popAlertDialog(string message)
		{
			Engine.Log("alert: " + message);
		}
	}
}
