using UnityEngine;
using UnityEngine.UI;

namespace PribeZa.UI
{
    /// <summary>
    /// Asks the player to rate the game; the close button hides it.
    /// </summary>
    public class RatePage : TTUIPage
    {
        public RatePage() : base(UIType.PopUp, UIMode.DoNothing, UICollider.None)
        {
        }

        public override void Awake(GameObject go)
        {
            transform.Find("Button-close").GetComponent<Button>().onClick.AddListener(Hide);
        }
    }
}
