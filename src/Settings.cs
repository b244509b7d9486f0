/// <summary>
/// Where the reward icons are in Resources.
/// </summary>
public static class Settings
{
    public static string GetImagePathByType(RewardType type)
    {
        return "Images/Reward/" + type.ToString().ToLower();
    }
}
