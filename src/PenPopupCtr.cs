/// <summary>
/// The pen pop-up of the classroom (Level 2); closing it completes the classroom step 2.
/// </summary>
public class PenPopupCtr : ToolPopupCtr
{
	protected override void ToolComplete ()
	{
		ClassPagemanager.Instance.viewController.Tool2Complete ();
	}
}
