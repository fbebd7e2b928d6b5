/// <summary>
/// Marker kind of an exterior wall or roof piece; Wall2 is 0.
/// </summary>
public enum ProceduralExteriorWallType
{
    Wall2,
    Wall3,
    Wall4,
    Roof1,
    Roof2,
    Roof3
}
