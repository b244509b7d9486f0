using FruitGarden;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

namespace PribeZa.UI
{
    /// <summary>
    /// Shown before a level from the second play on; READY_START_GAME tells it the level, and its
    /// play button starts that level.
    /// </summary>
    public class GiftPage : TTUIPage
    {
        int level;

        public GiftPage() : base(UIType.PopUp, UIMode.DoNothing, UICollider.None)
        {
        }

        public override void Awake(GameObject go)
        {
            Controller.Instance.RegisterViewCommand(this, new string[] { NotiConst.READY_START_GAME });
            transform.Find("Button-play").GetComponent<Button>().onClick.AddListener(OnPlayClick);
        }

        public override void OnMessage(IMessage message)
        {
            level = (int)message.Body;
        }

        void OnPlayClick()
        {
            GlobalDelegate.OnButtonClick();
            TextAsset asset = Resources.Load<TextAsset>("Levels/" + level);
            LevelManager.Instance.StartGame(JsonConvert.DeserializeObject<LevelData>(asset.text));
            Hide();
        }
    }
}
