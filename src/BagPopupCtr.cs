/// <summary>
/// The bag pop-up of the hallway (Level 1); closing it completes the hallway step 4.
/// </summary>
public class BagPopupCtr : ToolPopupCtr
{
	protected override void ToolComplete ()
	{
		HallwayPageManager.Instance.viewController.Tool4Complete ();
	}
}
