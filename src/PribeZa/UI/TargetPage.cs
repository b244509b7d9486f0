/*
 * Shows a level's collection targets in a popup that scales and fades in, holds, then scales and
 * fades out. After that it hides itself and calls LevelManager.Instance.ReadyStartGame. Refresh
 * fills up to four target slots from LevelManager.Instance.data, and tapping the Trigger object
 * ends the popup early and starts the game at once.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using PribeZa.UI;
using FruitGarden;
using DG.Tweening;

namespace PribeZa.UI
{
    public class TargetPage : TTUIPage
    {
        Image[] targets;
        RectTransform frame;
        CanvasGroup frameGroup;
        GridLayoutGroup gridLayout;

        Sequence seq;
        GameObject trigger;
        string[] m_MessageList = new string[] {
                                                "READY_START_GAME",
                                                 };
        public TargetPage() : base(UIType.Normal, UIMode.DoNothing, UICollider.None)
        {
        }
        public override void Awake(GameObject go)
        {
            Controller.Instance.RegisterViewCommand(this, m_MessageList);
            // Fixed at four slots, each found in Awake as target1 to target4 under frame/targets.
            targets = new Image[4];

            trigger = transform.Find("Trigger").gameObject;
            // The pointer-click entry is added in code, so a tap anywhere on Trigger calls
            // OnTriggerClick.
            EventTrigger et = trigger.AddComponent<EventTrigger>();
            EventTrigger.Entry leftClickEntry = new EventTrigger.Entry();

            leftClickEntry.eventID = EventTriggerType.PointerClick;
            leftClickEntry.callback.AddListener(OnTriggerClick);
            et.triggers.Add(leftClickEntry);
            frame = transform.Find("frame") as RectTransform;
            frameGroup = frame.GetComponent<CanvasGroup>();
            Transform content = transform.Find("frame/targets");
            gridLayout = content.GetComponent<GridLayoutGroup>();
            for (int i = 0; i < targets.Length;i++) {
                targets[i] = content.Find("target" + (i+1)).GetComponent<Image>();
            }
        }

        public override void OnMessage(IMessage message)
        {
            switch (message.Name)
            {
                case "READY_START_GAME":
                    break;
            }
        } 

        public override void Active()
       {
            // The frame is reset to 0.7 scale and full transparency before the sequence starts, so
            // every showing animates from the same state. The timing is 0.3 s in with scale and
            // fade joined, a 1.8 s hold and 0.5 s out, so ReadyStartGame runs about 2.6 s after
            // activation unless a tap comes first.
            frame.localScale = Vector3.one * 0.7f;
            frameGroup.alpha = 0;
            seq = DOTween.Sequence();
            seq.Append(frame.DOScale(1, 0.3f).SetEase(Ease.OutBack));
            seq.Join(frameGroup.DOFade(1,0.3f));

            seq.AppendInterval(1.8f);

            seq.Append(frame.DOScale(0, 0.5f).SetEase(Ease.InBack));
            seq.Join(frameGroup.DOFade(0,0.5f));

            seq.OnComplete(()=> {
                Hide();
                LevelManager.Instance.ReadyStartGame();
                });

            base.Active();
        }

        public void OnTriggerClick(BaseEventData data)
        {
            // The sequence is killed before the game starts, so its OnComplete cannot later call
            // ReadyStartGame a second time.
            seq.Kill();
            LevelManager.Instance.ReadyStartGame();
            Hide();
        }

        public override void Refresh()
        {
            base.Refresh();
            LevelData data = LevelManager.Instance.data;
            for (int i = 0; i < 4; i++)
            {
                // All four slots are hidden first, so targets left over from a previous level do
                // not stay visible when this level has fewer.
                targets[i].gameObject.SetActive(false);
            }

            if (data.targetList != null)
            {

                for (int i = 0; i < data.targetList.Count; i++)
                {
                    CollectData collectData = data.targetList[i];
                    targets[i].gameObject.SetActive(this.transform);
                    // Items with id 0 use their color to pick the sprite; every other id passes
                    // color 0.
                    if (collectData.itemData.id == 0)
                    {
                        targets[i].sprite = ItemFactory.Instance.GetItemSprite(collectData.itemData.id,
                            collectData.itemData.color);
                    }
                    else
                    {
                        targets[i].sprite = ItemFactory.Instance.GetItemSprite(collectData.itemData.id, 0);
                    }

                    targets[i].transform.Find("Text").GetComponent<Text>().text = collectData.count.ToString();

                }
            }

        }
    }
}
