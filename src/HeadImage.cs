using UnityEngine;

/// <summary>
/// The head images a leaderboard player can get.
/// </summary>
public class HeadImage : MonoBehaviour
{
    const int COUNT = 4;

    public int HeadImageCount
    {
        get { return COUNT; }
    }

    public Sprite GetSpriteByIndex(int index)
    {
        return Resources.Load<Sprite>("Images/Head/head" + index);
    }
}
