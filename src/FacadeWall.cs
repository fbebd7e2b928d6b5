/// <summary>
/// An exterior wall that is only a facade: when its room needs the brick theme it is turned back
/// on as it is, without its wall section being rebuilt.
/// </summary>
public class FacadeWall : ProceduralWall
{
}
