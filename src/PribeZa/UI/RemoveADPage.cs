/*
 * A popup page with nothing beyond its base page settings.
 */
namespace PribeZa.UI
{
    public class RemoveADPage : TTUIPage
    {
        public RemoveADPage() : base(UIType.PopUp, UIMode.DoNothing, UICollider.None)
        {
        }
    }
}
