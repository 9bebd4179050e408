/// <summary>
/// The timetable pop-up of the hallway (Level 1); closing it completes the hallway step 2.
/// </summary>
public class TimetablePopupCtr : ToolPopupCtr
{
	protected override void ToolComplete ()
	{
		HallwayPageManager.Instance.viewController.Tool2Complete ();
	}
}
