/// <summary>
/// Yes is 1, so an unset value is not a tutorial game.
/// </summary>
public enum TutorialGame
{
    Yes = 1
}
