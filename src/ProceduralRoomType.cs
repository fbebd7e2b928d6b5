/// <summary>
/// Names are used as folder names under Procedural/<theme>/rooms. None is 0, so an unset MustConnectTo
/// asks for no connection.
/// </summary>
public enum ProceduralRoomType
{
    None,
    Hallway,
    Entrance,
    Dining,
    Kitchen,
    Bathroom,
    Ensuite,
    BathroomToilet,
    Bedroom,
    BedroomMaster,
    CigarRoom,
    Porch,
    StairsUpper,
    ground,
    Dynamic
}
