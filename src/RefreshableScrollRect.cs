using UnityEngine.UI;

/// <summary>
/// The rank page's scroll rect.
/// </summary>
public class RefreshableScrollRect : ScrollRect
{
}
