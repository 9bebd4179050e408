/// <summary>
/// The watch pop-up of the hallway (Level 1); closing it completes the hallway step 5.
/// </summary>
public class WatchPopupCtr : ToolPopupCtr
{
	protected override void ToolComplete ()
	{
		HallwayPageManager.Instance.viewController.Tool5Complete ();
	}
}
