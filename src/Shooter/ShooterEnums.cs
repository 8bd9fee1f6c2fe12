namespace Shooter
{
    /// <summary>
    /// The two games that ShooterGamePanel serves, chosen by its thisGame field.
    /// </summary>
    public enum GameID
    {
        AmmofreeShoot,
        JunkYardShoot
    }

    public enum GAMESTATE
    {
        TITLE,
        GAME,
        PLAYER_CRASH,
        GAME_OVER
    }

    /// <summary>
    /// Normal is a plain target, such as a flying bottle. AmmoContainer is the star.
    /// </summary>
    public enum TargetType
    {
        Normal,
        Bird,
        VerticalBird,
        AmmoContainer,
        WallBottle
    }
}
