/// <summary>
/// The homework pop-up of the classroom (Level 2); closing it completes the classroom step 1.
/// </summary>
public class HouseworkPopupCtr : ToolPopupCtr
{
	protected override void ToolComplete ()
	{
		ClassPagemanager.Instance.viewController.Tool1Complete ();
	}
}
