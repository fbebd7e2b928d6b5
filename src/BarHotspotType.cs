/// <summary>
/// Six bar hotspot roles, numbered zero to five in declaration order.
/// </summary>
public enum BarHotspotType
{
    Bartender,
    ShadyBlueprintGuy,
    QuestGiver,
    Hunter,
    Bouncer,
    GamblingHunter
}
