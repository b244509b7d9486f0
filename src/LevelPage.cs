using UnityEngine;

/// <summary>
/// The level grid; while Tweening is set, its levels take no clicks. The grid has no animation
/// that sets it, so it stays false.
/// </summary>
public class LevelPage : MonoBehaviour
{
    public bool Tweening { get; set; }
}
