using UnityEngine;

/// <summary>
/// One day of the login reward on the page, with the content shown for it.
/// </summary>
public class LoginRewardItem : MonoBehaviour
{
    public Transform rewardContent;
    public GameObject today;
}
