/*
 * A popup page that only sets its TTUIPage display options.
 */
namespace PribeZa.UI
{
    public class GuidePage : TTUIPage
    {
        public GuidePage() : base(UIType.PopUp, UIMode.DoNothing, UICollider.None)
        {
        }
    }
}
