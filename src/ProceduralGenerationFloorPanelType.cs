/// <summary>
/// Floor panel shape; Cube is 0. Any other value uses the plane collider.
/// </summary>
public enum ProceduralGenerationFloorPanelType
{
    Cube
}
