/// <summary>
/// Each name other than None is a scene name, compared with the loaded scene through ToString.
/// None is 0, so an unset field means no scene.
/// </summary>
public enum SceneName
{
    None,
    Start,
    ProceduralLevel,
    ProceduralLevelBuilder,
    Tutorial1,
    Tutorial3,
    Prototype,
    Prototype_chai,
    RoomBuilder
}
