namespace FruitGarden
{
    public enum GameState
    {
        HOME_PAGE,
        GAME_LEVEL_PAGE,
        READY,      // board built, goals popup showing
        PLAYING,    // waiting for a swap
        DESTROYING, // a move is resolving
        WIN,
        FAILED,
    }

    /// <summary>
    /// Level goal kind; the level files leave it out.
    /// </summary>
    public enum Target
    {
    }

    public static class ItemType
    {
        public const int Base = 0;
        public const int Colorful = 8;  // the colourful candy
    }
}
