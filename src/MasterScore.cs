/// <summary>
/// Scores for defeating bosses.
/// </summary>
public class MasterScore
{
	public int BCMiddle;
	public int BCBoss;
	public int BCAreaBoss;
}
