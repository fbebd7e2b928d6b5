/// <summary>
/// A wall or roof piece of an exterior house structure. Its type tells what shape of house the
/// structure is; Name is the piece's object name.
/// </summary>
public class ProceduralExteriorWall : ControlledByWallToggler
{
	public ProceduralExteriorWallType ProceduralExteriorWallType;

	public string Name
	{
		get { return name; }
	}
}
