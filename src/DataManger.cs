/// <summary>
/// Data kept in memory for one run of the game: ShowAD is false until the map has been shown once,
/// so the first map visit enters its ad module without an ad.
/// </summary>
public class DataManger
{
	public static DataManger instance = new DataManger ();
	public bool ShowAD;
}
