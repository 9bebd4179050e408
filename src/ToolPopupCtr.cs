/// <summary>
/// A pop-up that a level tool opens and whose close completes that tool's step: the close button
/// calls OnCloseUp, which reports ToolComplete once the pop-up has finished closing.
/// </summary>
public abstract class ToolPopupCtr : BasePopUp
{
	protected abstract void ToolComplete ();

	public void OnCloseUp ()
	{
		onCloseEvent.AddListener (ToolComplete);
		Close ();
	}
}
