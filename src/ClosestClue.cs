/// <summary>
/// The answer of a nearest-clue query: the closest clue found and its distance. It starts at the
/// given distance with no clue, so a query that finds nothing closer returns clue null.
/// </summary>
public class ClosestClue
{
	public float distance;
	public ClueMono clue;

	public ClosestClue(float initialDistance)
	{
		distance = initialDistance;
	}
}
