using UnityEngine;

/// <summary>
/// The level grid; Tweening is true while the page animates, when its levels take no clicks.
/// </summary>
public class LevelPage : MonoBehaviour
{
    public bool Tweening { get; set; }
}
