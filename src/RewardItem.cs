/// <summary>
/// One reward: a type and how many.
/// </summary>
public class RewardItem
{
    public RewardType type;
    public int count;

    public RewardItem(RewardType type, int count)
    {
        this.type = type;
        this.count = count;
    }
}
