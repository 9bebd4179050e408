/// <summary>
/// Rating request shown on the map every third completed level until it has been used: the rate
/// button records that it was used, so it is not asked again; the other button only closes it.
/// </summary>
public class RateUsPopUp2 : BasePopUp
{
	public void OnRateUp ()
	{
		AudioManager.Instance.PlaySoundEffect ("UI/button_common");
		UnlockManager.instance.SetRateused ();
		Close ();
	}
}
