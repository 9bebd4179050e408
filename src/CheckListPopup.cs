using UnityEngine;

/// <summary>
/// The level's check list: marks[i] is the tick of step i + 1 and shows when that step of the
/// current page is done.
/// </summary>
public class CheckListPopup : BasePopUp
{
	[Space]
	public GameObject[] marks;

	protected override void OnStart ()
	{
		base.OnStart ();
		GamePageManager page = GamePageManager.gamePageInstance;
		bool[] steps = { page.STEP_1, page.STEP_2, page.STEP_3, page.STEP_4, page.STEP_5 };
		for (int i = 0; i < marks.Length; i++) {
			marks [i].SetActive (steps [i]);
		}
	}
}
