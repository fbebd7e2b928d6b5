/// <summary>
/// Four pillar section kinds, zero to three, named in lower case.
/// </summary>
public enum PillarSectionType
{
    pillar,
    pillar_arch,
    pillar_exterior,
    pillar_hidden
}
