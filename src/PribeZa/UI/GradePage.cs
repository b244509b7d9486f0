/*
 * A popup page with no behaviour beyond the TTUIPage base.
 */
namespace PribeZa.UI
{
    public class GradePage : TTUIPage
    {
        public GradePage() : base(UIType.PopUp, UIMode.DoNothing, UICollider.None)
        {
        }
    }
}
