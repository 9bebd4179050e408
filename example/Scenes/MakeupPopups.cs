using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The makeup pop-ups: Serena's (MakeupEyePopup in Level 1, MakeupEyePopup2 in Level 3) and Katie's
/// (Level 3). In the container: the head (model) with the face's painters (each with its temp twin on the
/// same spot) and sprites under eyeContainer, the four tab buttons, secondContent that takes one colour bar
/// at a time, the bars with their icons (kind_N loads colour N+1), the hand hint, reset and close.
/// </summary>
public static class MakeupPopups
{
	const int Colours = 3;

	public static void Register()
	{
		Resources.RegisterPrefab("MakeupEyePopup", () => Serena("MakeupEyePopup"));
		Resources.RegisterPrefab("MakeupEyePopup2", () => Serena("MakeupEyePopup2"));
		Resources.RegisterPrefab("MakeupKatieEyePopup", Katie);
	}

	public static GameObject Serena(string name)
	{
		MakeupEyePopupController p = Build.Make<MakeupEyePopupController>(name, "-checkViewLoaded");
		Lay(p, p.model, p.eyeContainer, p.secondContent, p.handTip, p.blusher, p.eyelash,
			new RenderTexturePainter[] { p.eyeshadowPaint, p.tempeyeshadowPaint, p.lisptickPaint, p.templisptickPaint },
			new RectTransform[] { p.eyeShadowIcon, p.lipstickIcons, p.blusherIcon, p.eyelashIcons }, p.ShowSecondBar,
			new UnityAction<GameObject>[] { p.ChangeEyeshadowColor, p.ChangeLipStickColor, p.ChangeBlusherColor, p.ChangeEyelash },
			p.ResetMakeupEye);
		return p.gameObject;
	}

	public static GameObject Katie()
	{
		MakeupKatieEyePopupController p = Build.Make<MakeupKatieEyePopupController>("MakeupKatieEyePopup", "-checkViewLoaded");
		Lay(p, p.model, p.eyeContainer, p.secondContent, p.handTip, p.blusher, p.eyelash,
			new RenderTexturePainter[] { p.eyeshadowPaint, p.tempeyeshadowPaint, p.lisptickPaint, p.templisptickPaint },
			new RectTransform[] { p.eyeShadowIcon, p.lipstickIcons, p.blusherIcon, p.eyelashIcons }, p.ShowSecondBar,
			new UnityAction<GameObject>[] { p.ChangeEyeshadowColor, p.ChangeLipStickColor, p.ChangeBlusherColor, p.ChangeEyelash },
			p.ResetMakeupEye);
		return p.gameObject;
	}

	static readonly string[] Kinds = { "Eyeshadow", "Lipstick", "Blusher", "Eyelash" };

	/// <summary>
	/// The layout both controllers share; painters are eyeshadow, its temp, lipstick, its temp; bars and
	/// handlers go in the order of Kinds.
	/// </summary>
	static void Lay(BasePopUp p, Transform model, Transform eyes, RectTransform content, RectTransform hand,
		SpriteRenderer blusher, SpriteRenderer eyelash, RenderTexturePainter[] painters, RectTransform[] bars,
		UnityAction<RectTransform> show, UnityAction<GameObject>[] change, UnityAction reset)
	{
		model.SetParent(p.container, false);
		model.localPosition = new Vector3(17, -46, 0);
		eyes.SetParent(model, false);
		for (int i = 0; i < painters.Length; i++)
		{
			painters[i].transform.SetParent(eyes, false);
			painters[i].transform.localPosition = new Vector3(0, i < 2 ? 150 : -50, 0);
			((RectTransform)painters[i].transform).sizeDelta = i < 2 ? new Vector2(300, 120) : new Vector2(160, 80);
			painters[i].canvasMat = new Material();
			painters[i].penMat = new Material();
		}
		blusher.transform.SetParent(eyes, false);
		eyelash.transform.SetParent(eyes, false);
		eyelash.transform.localPosition = new Vector3(0, 180, 0);
		content.SetParent(p.container, false);
		content.localPosition = new Vector3(0, -380, 0);
		hand.SetParent(p.container, false);
		hand.gameObject.AddComponent<Image>();
		for (int b = 0; b < bars.Length; b++)
		{
			RectTransform bar = bars[b];
			bar.sizeDelta = new Vector2(600, 120);
			Build.Button(p.container, "btn" + Kinds[b], () => show(bar), -300 + 200 * b, -250);
			UnityAction<GameObject> pick = change[b];
			for (int i = 0; i < Colours; i++)
			{
				ToolIconButton icon = Build.Add<Image>(bar, Kinds[b].ToLower() + "_" + i, -200 + 200 * i, 0).gameObject.AddComponent<ToolIconButton>();
				icon.onClick.AddListener(() => pick(icon.gameObject));
			}
		}
		Build.Button(p.container, "btnReset", reset, -250, 450);
		Prefabs.Close(p, p.Close, 250, 450);
	}
}
