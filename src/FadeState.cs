/// <summary>
/// Phase of an ArtFader, in the order they run, so "at or before FadeRemain" means fading in or
/// holding.
/// </summary>
public enum FadeState
{
    FadeIn,
    FadeRemain,
    FadeOut
}
