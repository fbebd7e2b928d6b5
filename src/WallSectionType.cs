/// <summary>
/// Member names are the wall-section prefab names under Resources/Procedural/Base/wallsection, so they
/// keep their lowercase form; wall is 0.
/// </summary>
public enum WallSectionType
{
    wall,
    wall_doorway,
    wall_window,
    wall_arch,
    wall_half_arch,
    wall_exterior,
    wall_exterior_doorway,
    wall_exterior_double_doorway
}
