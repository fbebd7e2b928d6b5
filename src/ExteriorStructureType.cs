/// <summary>
/// Shape class of an exterior house structure, from the smallest; Small is 0.
/// </summary>
public enum ExteriorStructureType
{
    Small,
    Medium,
    Large,
    LargeOverhang,
    Wide,
    WideOverhang,
    WideNoIndoorRoof,
    L,
    WrapAround,
    Outside
}
