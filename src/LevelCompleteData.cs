/// <summary>
/// What a won level hands to InitScript.LevelComplete.
/// </summary>
public class LevelCompleteData
{
    public int level;
    public int starCount;
    public int score;
}
