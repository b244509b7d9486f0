/// <summary>
/// One leaderboard row as the SDK bridge sends it.
/// </summary>
public class RankItemData
{
    public int rank;
    public string score;
    public string imageUrl;
    public string userName;
    public string playerId;
}
