/*
 * Points TTUIPage.delegateSyncLoadUI at InResources.Main.Load<GameObject> once; the static flag
 * makes later Bind calls return early.
 */
using UnityEngine;

namespace PribeZa.UI {
    public class TTUIBind : MonoBehaviour {
        static bool isBind = false;
        public static void Bind(){
            if(isBind) return;
            isBind = true;
            TTUIPage.delegateSyncLoadUI = InResources.Main.Load<GameObject>;
        }
    }
}
