/// <summary>
/// The paper plane pop-up of the classroom (Level 2); closing it completes the classroom step 4.
/// </summary>
public class PlanePopupCtr : ToolPopupCtr
{
	protected override void ToolComplete ()
	{
		ClassPagemanager.Instance.viewController.Tool4Complete ();
	}
}
