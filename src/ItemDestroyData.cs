/// <summary>
/// Key of the destroyed-item counters kept by InitScript, one per item id and colour.
/// </summary>
public static class ItemDestroyData
{
    public static string GetKey(int id, int color)
    {
        return string.Format("{0}_{1}", id, color);
    }
}
