/*
 * Provides Stage, which opens a bare scene filled by the caller's builder, plus tests for the
 * two-colour vertical text gradient and the loading overlay between pages. The gradient test feeds
 * a hand-made vertex stream to ModifyMesh and checks every vertex colour. The overlay test
 * registers a MapPage builder that preloads one sprite and logs the overlay's alpha when
 * preloading ends.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>A fresh engine with the host's registrations and a bare scene: the camera and the canvas the builder fills.</summary>
public static class Stage
{
	public static Play Open(Action<Transform> build)
	{
		// A Play on MapPage is made first; the Stage scene then replaces it. One frame runs the
		// load, so build has run before the caller gets p.
		Play p = new Play("MapPage");
		SceneManager.Register("Stage", () => {
			Transform canvas = Build.Scene();
			build(canvas);
			// The canvas is switched on only after build, so the builder's objects wake with their
			// fields already set.
			canvas.gameObject.SetActive(true);
		});
		SceneManager.LoadScene("Stage");
		Engine.Frame();
		return p;
	}

	/// <summary>
	/// Fills a preload entry from its folder, type and path, as used in preLoadTextures.
	/// </summary>
	public static BasePageManager.Asset Asset(BasePageManager.AssetPath folder, BasePageManager.AssetType type, string path)
	{
		BasePageManager.Asset a = new BasePageManager.Asset();
		a.folder = folder;
		a.type = type;
		a.path = path;
		return a;
	}
}

public class SharedTests
{
	[Fact]
	public void GradientGivesEachGlyphsTopCornersColorTopAndBottomCornersColorBottom()
	{
		GameObject go = new GameObject("title");
		go.AddComponent<Text>();
		TextVerticalGradientTwoColor g = go.AddComponent<TextVerticalGradientTwoColor>();
		Color top = new Color(1, 0.8f, 0, 1), bottom = new Color(0, 0.2f, 1, 1);
		g.colorTop = top;
		g.colorBottom = bottom;
		// Two glyph quads as a text's triangle list: top-left, top-right, bottom-right, then bottom-right, bottom-left, top-left.
		List<UIVertex> verts = new List<UIVertex>();
		foreach (float x in new float[] { 0, 10 })
		{
			foreach (Vector2 c in new Vector2[] { new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0), new Vector2(1, 0), new Vector2(0, 0), new Vector2(0, 1) })
			{
				UIVertex v = new UIVertex();
				v.position = new Vector3(x + c.x, c.y, 0);
				verts.Add(v);
			}
		}
		VertexHelper vh = new VertexHelper();
		vh.AddUIVertexTriangleStream(verts);
		g.ModifyMesh(vh);
		vh.GetUIVertexStream(verts);
		Assert.Equal(12, verts.Count);
		foreach (UIVertex v in verts)
		{
			// Vertices with y 1 are top corners and take colorTop; those with y 0 take
			// colorBottom, compared as Color32.
			Assert.Equal((Color32)(v.position.y > 0 ? top : bottom), v.color);
		}
	}

	[Fact]
	public void NewPageRemovesTheLoadingOverlayOnlyAfterItsPreload()
	{
		Play p = new Play("StoryPage").Run("wait 1");
		MapPageManager map = null;
		SceneManager.Register("MapPage", () => {
			MapPageScene.Create();
			map = Play.Get<MapPageManager>("MapPageManager");
			map.preLoadTextures = new BasePageManager.Asset[] {
				Stage.Asset(BasePageManager.AssetPath.StreamingAssets, BasePageManager.AssetType.Sprite, "StoryPage/story1.png") };
			// The handler records the overlay's alpha at the moment preloading ends. "alpha 1" in
			// the order below shows the page is still fully covered at that point.
			map.OnPreloaded += () => Engine.Log("map preloaded, overlay alpha " + Play.Get<Loading>("Loading(Clone)").bg.color.a);
		});
		Loading.Create("MapPage");
		p.Run("wait 0.2");
		Assert.NotNull(GameObject.Find("Loading(Clone)"));
		p.Run("wait 2");
		// The overlay is still present at 0.2 s, and it is gone only after the preload has logged
		// and the map module has appeared.
		p.InOrder("scene MapPage", "map preloaded, overlay alpha 1", "module comb1.0_map");
		Assert.True(map.loadedSprite.ContainsKey("StoryPage/story1.png"));
		Assert.Null(GameObject.Find("Loading(Clone)"));
	}
}
