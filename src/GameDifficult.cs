/// <summary>
/// Plain holder for one Difficult value, with no behaviour.
/// </summary>
public class GameDifficult
{
	public Difficult difficult;
}
