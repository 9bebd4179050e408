/*
 * Level 3's dress-up page is played with the phone's photo albums redirected to a throwaway
 * folder. The first test checks the hair, makeup, clothes and necklace the models end up with, the
 * JPEG the save writes and the unlock. The second denies save permission and expects a failure
 * alert and no album folder at all.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class Level3Tests
{
	/// <summary>Runs the body with the phone's photo albums in a fresh temp folder (the body gets its path), then removes it.</summary>
	static void WithAlbums(Action<string> body)
	{
		PluginManager.SharePlugin share = PluginManager.Instance.sharePlugin;
		string old = share.albumRoot;
		// A new GUID per call keeps repeated or parallel runs from sharing or inheriting an album
		// folder.
		share.albumRoot = Path.Combine(Path.GetTempPath(), "l3-albums-" + Guid.NewGuid().ToString("N"));
		try
		{
			body(share.albumRoot);
		}
		finally
		{
			// The folder may never be created, as in the denied-permission test, so it is checked
			// before the recursive delete.
			if (Directory.Exists(share.albumRoot))
			{
				Directory.Delete(share.albumRoot, true);
			}
			// Restored in finally so that a failing assert still leaves later tests with the usual
			// album root.
			share.albumRoot = old;
		}
	}

	[Fact]
	public void FiveStepsDressBothModelsSaveThePhotoAndOpenLevel4()
	{
		WithAlbums(albums =>
		{
			Play p = new Play("Level3", "current_level=3", "unlock_map_level=3").Run("wait 1");
			DressupPageManager m = DressupPageManager.Instance;
			DressupViewController v = m.viewController;
			SpriteRenderer[] clothes = Array.ConvertAll(v.clothColliders, c => c.GetComponent<SpriteRenderer>());
			p.Script("Level3");
			Assert.True(m.STEP_1 && m.STEP_2 && m.STEP_3 && m.STEP_4 && m.STEP_5);
			Assert.Equal("Level3/serena/hair/5_1.png", v.s_Fhair.sprite.texture.name);
			Assert.Equal("Level3/serena/hair/5.png", v.s_Bhair.sprite.texture.name);
			Assert.Equal("Level3/katie/hair/5.png", v.k_hair.sprite.texture.name);
			// The faces take the pop-ups' painted canvases (300 x 120) and picked sprites.
			Assert.Equal(300, v.s_eyeShadow.canvasMat.mainTexture.width);
			Assert.Equal(300, v.k_eyeShadow.canvasMat.mainTexture.width);
			Assert.Equal("Level3/serena/eyelash/2.png", v.s_eyelash.sprite.texture.name);
			Assert.Equal("Level3/katie/eyelash/1.png", v.k_eyelash.sprite.texture.name);
			string[] cloth = { "katie/bottom/2", "katie/top/3", "serena/bottom/1", "serena/top/1" };
			for (int i = 0; i < 4; i++)
			{
				Assert.Equal("Level3/" + cloth[i] + ".png", clothes[i].sprite.texture.name);
			}
			Assert.Equal(Color.white, v.k_necklace.color);
			Assert.Equal(Color.white, v.s_nacklace.color);
			// The capture (768 x 1136) saved as a JPEG in the one album the save made.
			byte[] jpg = File.ReadAllBytes(Assert.Single(Directory.GetFiles(Assert.Single(Directory.GetDirectories(albums)))));
			// FF D8 is the JPEG start-of-image marker.
			Assert.Equal(new byte[] { 0xFF, 0xD8 }, jpg[..2]);
			// With the frame header right after that marker, offsets 7–8 hold the height and 9–10
			// the width, big-endian: 1136 gives 0x04, 0x70 and 768 gives 0x03, 0x00.
			Assert.Equal(new byte[] { 1136 >> 8, 1136 & 255, 768 >> 8, 768 & 255 }, jpg[7..11]);
			p.InOrder("image saved", "alert: Saved succesfully.", "particle levelfinishParticle", "scene MapPage");
			Assert.Equal(4, PlayerPrefs.GetInt("unlock_map_level"));
			Assert.Equal(1, PlayerPrefs.GetInt("level_complete_count"));
			Assert.Equal("MapPage", SceneManager.GetActiveScene().name);
		});
	}

	[Fact]
	public void DeniedPermissionSavesNothing()
	{
		WithAlbums(albums =>
		{
			Play p = new Play("Level3", "current_level=3");
			// Set after the Play is made and before Run, so the later click on the download button
			// meets the denial.
			PluginManager.Instance.SetPermissionDeniedForTest(true);
			p.Run("wait 16", "drag Tool5 modelAnim", "wait 4", "click btnDownload", "wait 1");
			Assert.Contains("alert: Fail to save.", p.Text);
			Assert.DoesNotContain("image saved", p.Text);
			Assert.False(Directory.Exists(albums));
		});
	}
}
