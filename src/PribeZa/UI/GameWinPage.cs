/*
 * Shows the level-complete screen. Active picks one of two prebuilt layouts, "Frame" or
 * "Frame-adv", and points the current_* fields at its buttons, coin icon, panels and gift
 * animation; every later method works through those fields. All buttons start hidden while the
 * score counts up. After 0.2 s, OnShowFinished plays the star animations in sequence and scales
 * the buttons in. The gift Spine animation chains idle, open and open_idle through
 * OnGiftAnimationComplete and then reveals the coin reward. Coins are paid once per level, either
 * doubled through the video message or singly in Hide, guarded by the per-level reward flag.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Spine.Unity;
using Spine;
using LuaFramework;
using FruitGarden;

namespace PribeZa.UI
{
    public class GameWinPage : GamePage
    {
        /// <summary>
        /// Names of the messages routed to OnMessage. `new` hides a base member of the same name,
        /// so Awake passes this array explicitly when it registers the page with the controller.
        /// </summary>
        private new string[] m_MessageList = new string[]
        {
           "ON_WATCH_GAMEWIN_VIDEO"
        };

        Slider slider;
        Button button_next;
        Button button_retry;
        Button button_close;
        Button button_videox2;

        Button button_next_adv;
        Button button_retry_adv;
        Button button_close_adv;
        Button button_videox2_adv;

        /// <summary>
        /// These current_* fields alias whichever plain or "-adv" controls Active selected. They
        /// are null until Active has run once, and OnMessage, OnShowFinished, the guide methods and
        /// Hide all rely on them.
        /// </summary>
        Button current_next;
        Button current_retry;
        Button current_close;
        Button current_videox2;

        Text scoreText;
        Text levelText;

        Vector2 originPoint;
        Vector2 targetPoint;

        /// <summary>
        /// Anchored positions captured in Awake for each frame. Each target keeps the x and moves y
        /// to 800 for the plain frame or 600 for the adv frame. Active copies one pair into
        /// originPoint and targetPoint.
        /// </summary>
        Vector2 originPoint1;
        Vector2 targetPoint1;
        Vector2 originPoint2;
        Vector2 targetPoint2;

        GameObject coinsReward;
        GameObject coinsReward_adv;
        GameObject current_coinsReward;

        GameObject diban;
        GameObject diban_adv;
        GameObject current_diban;

        GameObject coinIcon;
        GameObject coinIcon_adv;
        GameObject currentCoinIcon;

        RectTransform currentFrame;
        RectTransform frame;
        RectTransform frame_adv;

        SoundManager soundMgr;

        RectTransform maskPanel;
        RectTransform arrow;
        /// <summary>
        /// Original parent of the selected next button, saved in Active so ResetGuide can move the
        /// button back after CheckDoGuide lifts it to the page root.
        /// </summary>
        Transform currentNextParent;

        Animation[] star_anims;
        GameObject[] starShowObjs;
        GameObject[] starObjs;

        SkeletonGraphic giftAnimation;
        SkeletonGraphic giftAnimation_adv;
        SkeletonGraphic current_giftAnimation;
        /// <summary>
        /// Set by the first button press so repeated taps during the hide transition are ignored.
        /// It is cleared in Refresh, and in OnNextClick when the rate page is shown instead.
        /// </summary>
        bool handling = false;
        bool hasWatchVideo = false;
        /// <summary>
        /// Base reward is 5 coins when the page hides normally; watching the video pays rewardCount
        /// * 2 = 10 instead.
        /// </summary>
        public const int rewardCount = 5;
        /// <summary>
        /// Level captured in Active; it keys the per-level reward flag checked in Active,
        /// OnShowFinished, OnMessage and Hide.
        /// </summary>
        int level = 0;

        /// <summary>
        /// Levels on which OnNextClick may open the rate page; Active also avoids the native-ad
        /// layout on these levels.
        /// </summary>
        List<int> showRateLevels = new List<int> { 7, 36, 66, 100, 140 };

        public GameWinPage() : base(UIType.Normal, UIMode.DoNothing, UICollider.None)
        { 
        }

        /// <summary>
        /// Finds every child of both layouts by hierarchy path and wires both button sets to the
        /// same handlers, so the handlers work whichever layout is active. currentFrame starts as
        /// frame_adv so it is non-null before Active chooses a layout.
        /// </summary>
        public override void Awake(GameObject go)
        {
            Controller.Instance.RegisterViewCommand(this, m_MessageList);

            soundMgr = AppFacade.Instance.GetManager<SoundManager>("SoundManager");

            frame = transform.Find("Frame") as RectTransform;
            frame_adv = transform.Find("Frame-adv") as RectTransform;

            currentFrame = frame_adv;
            maskPanel = transform.Find("MaskPanel") as RectTransform;
            arrow = transform.Find("arrow") as RectTransform;

            originPoint1 = frame.anchoredPosition;
            targetPoint1 = new Vector2(originPoint1.x, 800);

            originPoint2 = frame_adv.anchoredPosition;
            targetPoint2 = new Vector2(originPoint2.x, 600);

            button_next = transform.Find("Frame/buttons/Button-next").GetComponent<Button>();
            button_retry = transform.Find("Frame/Button-retry").GetComponent<Button>();
            button_close = transform.Find("Frame/Button-close").GetComponent<Button>();
            button_videox2 = transform.Find("Frame/buttons/Button-x2").GetComponent<Button>();

            button_next_adv = transform.Find("Frame-adv/buttons/Button-next").GetComponent<Button>();
            button_retry_adv = transform.Find("Frame-adv/Button-retry").GetComponent<Button>();
            button_close_adv = transform.Find("Frame-adv/Button-close").GetComponent<Button>();
            button_videox2_adv = transform.Find("Frame-adv/buttons/Button-x2").GetComponent<Button>();

            coinIcon = transform.Find("Frame/coinReward/coins").gameObject;
            coinIcon_adv = transform.Find("Frame-adv/coinReward/coins").gameObject;

            diban = transform.Find("Frame/diban").gameObject;
            diban_adv = transform.Find("Frame-adv/diban").gameObject;

            coinsReward = transform.Find("Frame/coinReward").gameObject;
            coinsReward_adv = transform.Find("Frame-adv/coinReward").gameObject;


            button_next.onClick.AddListener(OnNextClick);
            button_retry.onClick.AddListener(OnRetryClick);
            button_close.onClick.AddListener(OnCloseClick);
            button_videox2.onClick.AddListener(OnVideox2Click);

            button_next_adv.onClick.AddListener(OnNextClick);
            button_retry_adv.onClick.AddListener(OnRetryClick);
            button_close_adv.onClick.AddListener(OnCloseClick);
            button_videox2_adv.onClick.AddListener(OnVideox2Click);

            giftAnimation = frame.Find("coinReward/gift").GetComponent<SkeletonGraphic>();
            giftAnimation_adv = frame_adv.Find("coinReward/gift").GetComponent<SkeletonGraphic>();

            star_anims = new Animation[3];
            starObjs = new GameObject[3];
            starShowObjs = new GameObject[3];
        }

        /// <summary>
        /// On video completion, shows x10 on the coin icon, hides the x2 button, credits 10 coins
        /// and sets the level's reward flag. Setting the flag stops Hide from adding the base 5 on
        /// top. COINS_CHANGE then lets coin displays update.
        /// </summary>
        public override void OnMessage(global::PureMVC.Interfaces.IMessage message)
        {
            switch (message.Name)
            {
                case "ON_WATCH_GAMEWIN_VIDEO":
                    hasWatchVideo = true;
                    currentCoinIcon.transform.Find("Text").GetComponent<Text>().text = string.Format("x{0}", (rewardCount * 2).ToString());
                    current_videox2.gameObject.SetActive(false);
                    InitScript.AddCoinsCount(rewardCount * 2);
                    InitScript.SetHasGetGameWinReward(level);
                    AppFacade.Instance.SendMessageCommand("COINS_CHANGE", null);
                    break;
            }
        }

        /// <summary>
        /// Prepares the page for reuse: clears handling, hides the three star fills in
        /// currentFrame, and moves arrow back under the page root, since CheckDoGuide may have
        /// parented it to the next button.
        /// </summary>
        public override void Refresh()
        {
            base.Refresh();
            handling = false;
            GameObject star1 = currentFrame.Find("Stars/Star1/show").gameObject;
            GameObject star2 = currentFrame.Find("Stars/Star2/show").gameObject;
            GameObject star3 = currentFrame.Find("Stars/Star3/show").gameObject;
            star1.SetActive(false);
            star2.SetActive(false);
            star3.SetActive(false);
            
            maskPanel.gameObject.SetActive(false);
            arrow.gameObject.SetActive(false);
            arrow.SetParent(transform);
        }

        /// <summary>
        /// Requires a ready "success" video and a level above 2, so the guided levels 1 and 2 never
        /// offer the x2 button.
        /// </summary>
        public bool CanShowVideox2()
        {
            return ADState.hasVideo("success") && LevelManager.Instance.data.level > 2;
        }

        public override void Active()
        {
            base.Active();
            level = LevelManager.Instance.data.level;

            bool showRemoveADPage = CheckShowRemoveADPage();
            // The native-ad layout is used only when a native ad exists, the level is not a rate
            // level such as 7, and the remove-ad page is not due. The square ad requested here is
            // hidden again in Hide.
            if (ADState.hasNative("success") && !showRateLevels.Contains(level) && !showRemoveADPage)
            {
                AppFacade.Instance.GetManager<SDKManager>("SDKManager").CallSDK(new MsgInfo(SDKActionName.ShowSquareAd, null));
                frame.gameObject.SetActive(false);
                frame_adv.gameObject.SetActive(true);

                currentFrame = frame_adv;
                current_close = button_close_adv;
                current_next = button_next_adv;
                current_retry = button_retry_adv;
                current_videox2 = button_videox2_adv;

                currentCoinIcon = coinIcon_adv;
                current_diban = diban_adv;
                current_coinsReward = coinsReward_adv;

                originPoint = originPoint2;
                targetPoint = targetPoint2;
                current_giftAnimation = giftAnimation_adv;
                currentNextParent = current_next.transform.parent;
            }
            else
            {
                frame.gameObject.SetActive(true);
                frame_adv.gameObject.SetActive(false);

                currentFrame = frame;
                current_close = button_close;
                current_next = button_next;
                current_retry = button_retry;
                current_videox2 = button_videox2;
                currentCoinIcon = coinIcon;
                current_diban = diban;
                current_coinsReward = coinsReward;

                originPoint = originPoint1;
                targetPoint = targetPoint1;
                currentNextParent = current_next.transform.parent;
                current_giftAnimation = giftAnimation;
            }
            // Every button and the coin icon start hidden. OnShowFinished scales the buttons in,
            // and the coin icon appears when the gift reaches its second animation.
            current_retry.gameObject.SetActive(false);
            current_next.gameObject.SetActive(false);
            current_close.gameObject.SetActive(false);
            current_videox2.gameObject.SetActive(false);
            currentCoinIcon.SetActive(false);

            // Removing the handler before adding it keeps a single subscription even when Active
            // runs again on the same layout.
            current_giftAnimation.AnimationState.Complete -= OnGiftAnimationComplete;
            current_giftAnimation.AnimationState.Complete += OnGiftAnimationComplete;

            // While the bonus is unclaimed, the gift panel replaces the level/score panel. The
            // non-looping idle on track 0 starts the chain handled in OnGiftAnimationComplete.
            if (CanShowVideox2() && !InitScript.GetHasGetGameWinReward(level))
            {
                current_diban.SetActive(false);
                current_coinsReward.SetActive(true);
                current_giftAnimation.AnimationState.SetAnimation(0, "idle", false);
            }
            else
            {
                current_diban.SetActive(true);
                current_coinsReward.SetActive(false);
            }

            // Re-found on every activation because the selected layout can change between shows.
            levelText = currentFrame.Find("diban/Level/LevelText").GetComponent<Text>();
            scoreText = currentFrame.Find("diban/Score/ScoreText").GetComponent<Text>();

            levelText.text = LevelManager.Instance.data.level.ToString();

            int nowScore = 0;
            int showScore = LevelManager.Instance.gameData.totalScore;

            // Tweens a local int from 0 to the total score over 1.5 s; each update writes the
            // intermediate value to the text.
            DOTween.To(() => nowScore, value => { nowScore = value; }, showScore, 1.5f).OnUpdate(() =>
            {
                scoreText.text = nowScore.ToString();
            });

            soundMgr.PlayBacksound("Sounds/music_succ", true, false);

            GlobalDelegate.OnPageShow.Invoke(this);

            // The star reveal starts 0.2 s after activation through a one-callback sequence.
            Sequence s = DOTween.Sequence();
            s.InsertCallback(0.2f, () =>
            {
                OnShowFinished();
            });
            // Reset on each show so a video reward from an earlier show does not carry over.
            hasWatchVideo = false;
        }

        /// <summary>
        /// Reveals the stars, then the buttons, in one DOTween sequence. When starCount is 0 or
        /// less no sequence is built and every button stays hidden.
        /// </summary>
        private void OnShowFinished()
        {
            GameObject star1 = currentFrame.Find("Stars/Star1/show").gameObject;
            GameObject star2 = currentFrame.Find("Stars/Star2/show").gameObject;
            GameObject star3 = currentFrame.Find("Stars/Star3/show").gameObject;

            Animation star1_anim = star1.transform.parent.GetComponent<Animation>();
            Animation star2_anim = star2.transform.parent.GetComponent<Animation>();
            Animation star3_anim = star3.transform.parent.GetComponent<Animation>();

            star1.SetActive(false);
            star2.SetActive(false);
            star3.SetActive(false);

            int starCount = LevelManager.Instance.GetCurrentStarCount();

            float tween_speed = TWEEN_SPEED;

            if (starCount > 0)
            {
                Sequence s = DOTween.Sequence();
                Animator animator_retry = current_retry.GetComponent<Animator>();
                Animator animator_next = current_next.GetComponent<Animator>();
                Animator animator_close = current_close.GetComponent<Animator>();

                // Button Animators are switched off while the sequence scales the buttons from
                // zero and switched back on in its final callback.
                if (animator_retry != null)
                {
                    animator_retry.enabled = false;
                }
                if (animator_next != null)
                {
                    animator_next.enabled = false;
                }
                if (animator_close != null)
                {
                    animator_close.enabled = false;
                }

                // Each earned star adds a TWEEN_SPEED interval before playing. With 3 stars and
                // TWEEN_SPEED t, stars play at t, 2t and 3t, and the next button appears at 3t.
                if (starCount >= 1)
                {
                    s.AppendInterval(tween_speed);
                    s.AppendCallback(() =>
                    {
                        star1_anim.Play();
                        soundMgr.Play("Sounds/sound_star1", Vector3.zero, 1f, true);
                    });
                }
                if (starCount >= 2)
                {
                    s.AppendInterval(tween_speed);
                    s.AppendCallback(() =>
                    {
                        star2_anim.Play();
                        soundMgr.Play("Sounds/sound_star2", Vector3.zero, 1f, true);
                    });
                }
                if (starCount >= 3)
                {
                    s.AppendInterval(tween_speed);
                    s.AppendCallback(() =>
                    {
                        star3_anim.Play();
                        soundMgr.Play("Sounds/sound_star1", Vector3.zero, 1f, true);
                    });
                }

                s.AppendCallback(() =>
                {
                    ButtonDoScaleShow(current_next);
                });

                // The x2 button follows after a further 0.1 s plus TWEEN_SPEED, only under the
                // same unclaimed-bonus condition Active used.
                if (CanShowVideox2() && !InitScript.GetHasGetGameWinReward(level))
                {
                    s.AppendInterval(0.1f);
                    s.AppendInterval(tween_speed);
                    s.AppendCallback(() =>
                    {
                        ButtonDoScaleShow(current_videox2);
                    });
                }

                // After another 0.1 s, restores the animators, shows retry and close, then runs
                // the level 1–2 guide and the optional remove-ad page.
                s.AppendInterval(0.1f);
                s.AppendCallback(() =>
                {
                    if (animator_retry != null)
                    {
                        animator_retry.enabled = true;
                    }
                    if (animator_next != null)
                    {
                        animator_next.enabled = true;
                    }
                    if (animator_close != null)
                    {
                        animator_close.enabled = true;
                    }

                    ButtonDoScaleShow(current_retry);
                    ButtonDoScaleShow(current_close);

                    CheckDoGuide();
                    if (CheckShowRemoveADPage())
                    {
                        TTUIPage.ShowPage<RemoveADPage>();
                    }

                });

                s.Play();
            }
        }

        /// <summary>
        /// Activates the button and tweens its scale from 0 to 1 over 0.3 s; OutBack makes it
        /// overshoot slightly before settling.
        /// </summary>
        private void ButtonDoScaleShow(Button btn)
        {
            btn.gameObject.SetActive(true);
            btn.transform.localScale = Vector3.zero;
            btn.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);
        }

        /// <summary>
        /// On levels 1 and 2, brings the mask, then the arrow, then the next button to the end of
        /// the sibling order, so the button draws over the mask. The button is moved to the page
        /// root first so it can sit above the mask. The arrow then becomes its child, 100 units
        /// above its anchor.
        /// </summary>
        private void CheckDoGuide()
        {
            int _level = LevelManager.Instance.data.level;
            if (_level == 1 || _level == 2)
            {
                maskPanel.gameObject.SetActive(true);
                arrow.gameObject.SetActive(true);
                maskPanel.transform.SetAsLastSibling();
                arrow.transform.SetAsLastSibling();

                current_next.transform.SetParent(transform);
                current_next.transform.SetAsLastSibling();

                arrow.SetParent(current_next.transform);
                arrow.anchoredPosition = Vector2.up * 100;
                arrow.transform.localScale = Vector3.one;
            }
        }

        /// <summary>
        /// Undoes CheckDoGuide. It runs on every click path; when no guide was shown, the button is
        /// already under currentNextParent.
        /// </summary>
        private void ResetGuide()
        {
            maskPanel.gameObject.SetActive(false);
            arrow.gameObject.SetActive(false);

            current_next.transform.SetParent(currentNextParent);
        }

        private void OnNextClick()
        {
            if (handling)
            {
                return;
            }
            handling = true;

            GlobalDelegate.OnPageHide.Invoke(this);

            GlobalDelegate.OnButtonClick();

            ResetGuide();
            int _level = LevelManager.Instance.data.level;
            // Shows the rate page only on a listed level when both InitScript checks pass. It
            // marks the level as shown and releases handling without hiding this page.
            bool ratePage = showRateLevels.Contains(_level) && InitScript.CheckShowRate(_level) && InitScript.CheckFirstShowRate();

            if (ratePage)
            {
                InitScript.SetShowRate(_level);
                TTUIPage.ShowPage<RatePage>();
                handling = false;
                return;
            }

            // After the hide transition, the max level is read before EndGame, and startLevel from
            // data.level after it. The result is clamped, so with a max of 10, finishing level 10
            // starts level 10 again.
            onHide(transform as RectTransform, () =>
            {

                int level_max = InitScript.GetMaxLevel();
                LevelManager.Instance.EndGame();
                int startLevel = LevelManager.Instance.data.level + 1;
                if (startLevel > level_max)
                {
                    startLevel = level_max;
                }
                AppFacade.Instance.SendMessageCommand("StartGame", startLevel);
                Hide();
            });
        }

        /// <summary>
        /// Same double-press guard as Next; restarts the level through LevelManager once the hide
        /// transition ends.
        /// </summary>
        private void OnRetryClick()
        {
            if (handling)
            {
                return;
            }
            handling = true;
            GlobalDelegate.OnPageHide.Invoke(this);

            GlobalDelegate.OnButtonClick();
            ResetGuide();
            onHide(transform as RectTransform, () =>
            {
                LevelManager.Instance.Retry();

                Hide();
            });

        }

        /// <summary>
        /// Returns to SmallLevelPage with menu music. Here Hide runs before EndGame, unlike the
        /// Next path.
        /// </summary>
        private void OnCloseClick()
        {
            if (handling)
            {
                return;
            }
            handling = true;
            GlobalDelegate.OnPageHide.Invoke(this);
            GlobalDelegate.OnButtonClick();
            ResetGuide();
            onHide(transform as RectTransform, () =>
            {

                Hide();
                LevelManager.Instance.EndGame();
                TTUIPage.ShowPage<SmallLevelPage>();
                AppFacade.Instance.GetManager<SoundManager>("SoundManager").PlayBacksound("Sounds/music_menu", true, true);
            });
        }

        /// <summary>
        /// Every exit path ends here. The base 5 coins are paid only if the level's flag is unset,
        /// so a repeat win of the same level, or one already paid by video, adds nothing. It also
        /// hides the square ad and clears the gift animation tracks.
        /// </summary>
        public override void Hide()
        {
            if (!InitScript.GetHasGetGameWinReward(level))
            {
                InitScript.AddCoinsCount(rewardCount);
                InitScript.SetHasGetGameWinReward(level);
                AppFacade.Instance.SendMessageCommand("COINS_CHANGE", null);
            }
            AppFacade.Instance.GetManager<SDKManager>("SDKManager").CallSDK(new MsgInfo(SDKActionName.HideSquareAd, null));

            current_giftAnimation.AnimationState.ClearTracks();

            base.Hide();
        }

        /// <summary>
        /// Only requests the video; coins are credited when ON_WATCH_GAMEWIN_VIDEO arrives. In the
        /// editor that message is sent straight after the request.
        /// </summary>
        private void OnVideox2Click()
        {
            if (ADState.hasVideo("success"))
            {
                ADState.ShowVideo("success");

                if (Application.isEditor)
                {
                    AppFacade.Instance.SendMessageCommand("ON_WATCH_GAMEWIN_VIDEO", null);
                }
            }
        }

        /// <summary>
        /// Returns false, so it never blocks the native-ad layout and RemoveADPage is never opened
        /// from OnShowFinished.
        /// </summary>
        private bool CheckShowRemoveADPage()
        {
            return false;
        }

        /// <summary>
        /// Chains the gift animation across tracks: idle on track 0 completes into open on track 1,
        /// which completes into looping open_idle on track 2 and reveals the x5 coin icon.
        /// Completions on track 2 match no branch.
        /// </summary>
        void OnGiftAnimationComplete(TrackEntry entry)
        {
            Debug.Log(entry.ToString());
            if (entry.TrackIndex == 0)
            {
                current_giftAnimation.AnimationState.SetAnimation(1, "open", false);
            }
            else if (entry.TrackIndex == 1)
            {
                current_giftAnimation.AnimationState.SetAnimation(2, "open_idle", true);
                currentCoinIcon.SetActive(true);
                currentCoinIcon.transform.Find("Text").GetComponent<Text>().text = string.Format("x{0}", rewardCount.ToString());
            }
        }
    }
}
