/*
 * Shows the in-game pause panel in one of two layouts: a plain frame, or a frame with ad content.
 * Active picks the layout by whether a native ad exists for "pause", pauses the level and shows
 * the sound and music toggles that match the sound manager's state. Hide closes the native ad and
 * calls RestartGame on the level. The back key reuses the resume handler, but only once 0.25
 * seconds have passed after Active. Both layouts share the same click handlers, and the current_*
 * fields point the toggle logic at the layout that is showing.
 */
using System;
using System.Collections;
using DG.Tweening;
using FruitGarden;
using LuaFramework;
using Magic.Sudoku;
using UnityEngine;
using UnityEngine.UI;

namespace PribeZa.UI
{
    public class GamePausePage : GamePage
    {

        /// <summary>
        /// Buttons in the plain "Frame" layout; each one has an "_adv" twin under "Frame-ads" that
        /// is wired to the same handler.
        /// </summary>
        Button restart;
        Button retry;
        Button menu;


        Button restart_adv;
        Button retry_adv;
        Button menu_adv;

        Button btn_sound;
        Button btn_music;
        Button btn_sound_mute;
        Button btn_music_mute;

        Button btn_sound_adv;
        Button btn_music_adv;
        Button btn_sound_mute_adv;
        Button btn_music_mute_adv;

        /// <summary>
        /// Toggle buttons of the layout that is showing. They are assigned only in Active, so
        /// Refresh and the sound and music handlers need Active to have run first.
        /// </summary>
        Button current_sound;
        Button current_music;
        Button current_sound_mute;
        Button current_music_mute;

        private Vector2 originPoint;//原始位置
        private Vector2 targetPoint;//结束位置

        private Vector2 originPoint1;//原始位置
        private Vector2 targetPoint1;//结束位置

        private Vector2 originPoint2;//原始位置
        private Vector2 targetPoint2;//结束位置


        RectTransform currentFrame;
        RectTransform frame;
        RectTransform frame_adv;


        /// <summary>
        /// Message names registered with the Controller in Awake; OnMessage handles exactly these
        /// two.
        /// </summary>
        private string[] m_MessageList = {
            "AdvSwitch",
            "ON_BACK_PRESS",
        };

        public GamePausePage() : base(UIType.Normal, UIMode.DoNothing, UICollider.None)
        {
        }

        /// <summary>
        /// Gate for the back key. Active clears it, and TweenFinishedCor or Hide sets it again.
        /// </summary>
        private bool tweenFinish = false;
        private Coroutine tweenFinishCor;

        public override void Awake(GameObject go)
        {
            // Registration comes before the lookups, so this page is subscribed to both messages
            // from Awake on.
            Controller.Instance.RegisterViewCommand(this, m_MessageList);
            restart = transform.Find("Frame/Button-Restart").GetComponent<Button>();
            retry = transform.Find("Frame/Buttons/Button-Retry").GetComponent<Button>();
            menu = transform.Find("Frame/Buttons/Button-Menu").GetComponent<Button>();

            restart_adv = transform.Find("Frame-ads/Button-Restart").GetComponent<Button>();
            retry_adv = transform.Find("Frame-ads/Buttons/Button-Retry").GetComponent<Button>();
            menu_adv = transform.Find("Frame-ads/Buttons/Button-Menu").GetComponent<Button>();

            btn_sound = transform.Find("Frame/Buttons/Button-Sound").GetComponent<Button>();
            btn_music = transform.Find("Frame/Buttons/Button-Music").GetComponent<Button>();
            btn_sound_mute = transform.Find("Frame/Buttons/Button-Sound-mute").GetComponent<Button>();
            btn_music_mute = transform.Find("Frame/Buttons/Button-Music-mute").GetComponent<Button>();

            btn_sound_adv = transform.Find("Frame-ads/Buttons/Button-Sound").GetComponent<Button>();
            btn_music_adv = transform.Find("Frame-ads/Buttons/Button-Music").GetComponent<Button>();
            btn_sound_mute_adv = transform.Find("Frame-ads/Buttons/Button-Sound-mute").GetComponent<Button>();
            btn_music_mute_adv = transform.Find("Frame-ads/Buttons/Button-Music-mute").GetComponent<Button>();

            restart.onClick.AddListener(OnRestartClick);
            restart_adv.onClick.AddListener(OnRestartClick);

            retry.onClick.AddListener(OnRetryClick);
            retry_adv.onClick.AddListener(OnRetryClick);

            menu.onClick.AddListener(OnMenuClick);
            menu_adv.onClick.AddListener(OnMenuClick);

            btn_sound.onClick.AddListener(OnSoundClick);
            btn_music.onClick.AddListener(OnMusicClick);
            btn_sound_mute.onClick.AddListener(OnSoundMuteClick);
            btn_music_mute.onClick.AddListener(OnMusicMuteClick);

            btn_sound_adv.onClick.AddListener(OnSoundClick);
            btn_music_adv.onClick.AddListener(OnMusicClick);
            btn_sound_mute_adv.onClick.AddListener(OnSoundMuteClick);
            btn_music_mute_adv.onClick.AddListener(OnMusicMuteClick);


            frame = transform.Find("Frame") as RectTransform;
            frame_adv = transform.Find("Frame-ads") as RectTransform;
            // Starting layout only; Active overwrites it every time the page is shown.
            currentFrame = frame_adv;


            // Rest and end positions of each layout. The end y is fixed at 800 for the plain frame
            // and 600 for the ad frame, and the x is kept from the rest position.
            originPoint1 = frame.anchoredPosition;
            targetPoint1 = new Vector2(originPoint1.x, 800);

            originPoint2 = frame_adv.anchoredPosition;
            targetPoint2 = new Vector2(originPoint2.x, 600);

            // Initial visibility follows the global ad mode. With ADSMode true, only "Frame-ads"
            // is active.
            haveADS = AppConst.ADSMode;
            frame.gameObject.SetActive(!haveADS);
            frame_adv.gameObject.SetActive(haveADS);

            m_SDKMgr = AppFacade.Instance.GetManager<SDKManager>("SDKManager");
            soundManager = AppFacade.Instance.GetManager<SoundManager>("SoundManager");
        }


        private bool haveADS;
        private SDKManager m_SDKMgr;
        private SoundManager soundManager;

        /// <summary>
        /// Handles the two messages listed in m_MessageList.
        /// </summary>
        public override void OnMessage(IMessage message)
        {
            switch (message.Name)
            {

                // Only swaps which frame is visible; current_* and the positions stay as the last
                // Active set them.
                case "AdvSwitch":
                    haveADS = (bool) message.Body;
                    frame.gameObject.SetActive(!haveADS);
                    frame_adv.gameObject.SetActive(haveADS);
                    break;
                case "ON_BACK_PRESS":
                    // All three must hold to resume: page shown, level paused, and the 0.25 s gate
                    // open. A back press during the opening quarter-second is ignored.
                    if (gameObject.activeSelf&& FruitGarden.LevelManager.Instance.IsPause() && tweenFinish)
                    {
                        OnRestartClick();
                    }     
                    break;
            }
        }

        /// <summary>
        /// Order matters: the layout and current_* are chosen first, then the level is paused, then
        /// Refresh uses current_* to show the right toggles.
        /// </summary>
        public override void Active()
        {

            tweenFinish = false;
            Debug.Log("Method [Active] called!");

            // The layout is chosen again on every showing. With a native "pause" ad, the ad frame
            // is used and a native ad is requested; otherwise the plain frame is used.
            if (ADState.hasNative("pause"))
            {
                m_SDKMgr.CallSDK(new MsgInfo(MsgType.Request_Native, null));
                frame_adv.gameObject.SetActive(true);
                frame.gameObject.SetActive(false);
                currentFrame = frame_adv;
                originPoint = originPoint2;
                targetPoint = targetPoint2;

                current_sound = btn_sound_adv;
                current_music = btn_music_adv;
                current_sound_mute = btn_sound_mute_adv;
                current_music_mute = btn_music_mute_adv;

            }
            else
            {
                frame.gameObject.SetActive(true);
                frame_adv.gameObject.SetActive(false);
                currentFrame = frame;
                originPoint = originPoint1;
                targetPoint = targetPoint1;
                current_sound = btn_sound;
                current_music = btn_music;
                current_sound_mute = btn_sound_mute;
                current_music_mute = btn_music_mute;
            }

            base.Active();
            GlobalDelegate.OnPageShow(this);
            FruitGarden.LevelManager.Instance.PauseGame();
            Refresh();
            // The coroutine runs on the SDK manager, and the handle is kept so Hide can stop it.
            tweenFinishCor = m_SDKMgr.StartCoroutine(TweenFinishedCor());
        }

        /// <summary>
        /// Opens the back-key gate 0.25 seconds after Active.
        /// </summary>
        IEnumerator TweenFinishedCor()
        {
            yield return new WaitForSeconds(0.25f);
            tweenFinish = true;
        }

        public override void Hide()
        {
            Debug.Log("Method [Hide] called!");

            // Set true here as well, so the back-key gate is open once the page is hidden, and the
            // coroutine is stopped so it can't open the gate early on the next showing.
            tweenFinish = true;
            m_SDKMgr.StopCoroutine(tweenFinishCor);
            // Closes the native ad on every hide, whichever layout was showing.
            m_SDKMgr.CallSDK(new MsgInfo(MsgType.Native_Close, null));


            base.Hide();
            // Unpauses the level. Because every button handler ends in Hide, each path out of this
            // page passes through here.
            FruitGarden.LevelManager.Instance.RestartGame();
        }

        /// <summary>
        /// First hides all eight toggle buttons in both layouts. Then, for sound and for music, it
        /// shows exactly one of the current layout's on/off pair, chosen from the sound manager.
        /// </summary>
        public override void Refresh()
        {
            base.Refresh();

            // Clearing both layouts keeps the hidden frame's toggles from staying active when the
            // layout changes between showings.
            btn_sound.gameObject.SetActive(false);
            btn_sound_mute.gameObject.SetActive(false);
            btn_sound_mute_adv.gameObject.SetActive(false);
            btn_sound_adv.gameObject.SetActive(false);
            btn_music.gameObject.SetActive(false);
            btn_music_mute.gameObject.SetActive(false);
            btn_music_mute_adv.gameObject.SetActive(false);
            btn_music_adv.gameObject.SetActive(false);


            bool soundCanPlay = soundManager.CanPlaySoundEffect();

            // Example: with effects allowed, current_sound is shown and current_sound_mute is
            // hidden; with effects off, the reverse.
            current_sound.gameObject.SetActive(soundCanPlay);
            current_sound_mute.gameObject.SetActive(!soundCanPlay);


            bool musicCanPlay = soundManager.CanPlayBackSound();

            current_music.gameObject.SetActive(musicCanPlay);
            current_music_mute.gameObject.SetActive(!musicCanPlay);

        }
        /// <summary>
        /// This button resumes play: Hide calls RestartGame on the level, and the back key reuses
        /// this handler.
        /// </summary>
        void OnRestartClick()
        {
            GlobalDelegate.OnButtonClick();
            GlobalDelegate.OnPageHide(this);
            Hide();
        }

        /// <summary>
        /// OnPageHide is raised before Retry and Hide run.
        /// </summary>
        void OnRetryClick()
        {
            GlobalDelegate.OnButtonClick();
            GlobalDelegate.OnPageHide(this);
            Debug.Log("Method [OnRetryClick");
            // Retry runs before Hide, so the new attempt is set up before RestartGame unpauses.
            FruitGarden.LevelManager.Instance.Retry();

            Hide();
        }

        /// <summary>
        /// Marks the level as failed and asks it to exit. The callback ends the game and opens
        /// SmallLevelPage when ExitGame invokes it.
        /// </summary>
        void OnMenuClick()
        {
            GlobalDelegate.OnButtonClick();
            GlobalDelegate.OnPageHide(this);
            Debug.Log("Method [OnMenuClick");
            FruitGarden.LevelManager.Instance.OnGameFailed();
            FruitGarden.LevelManager.Instance.ExitGame(()=>
            {
                FruitGarden.LevelManager.Instance.EndGame();
                ShowPage<SmallLevelPage>();
            });


            // Starts the menu music track, then hides the page, which still calls RestartGame on
            // the level.
            AppFacade.Instance.GetManager<SoundManager>("SoundManager").PlayBacksound("Sounds/music_menu", true, true);
            Hide();
        }

        /// <summary>
        /// Turns sound effects off and shows only the current layout's mute button. Unlike the mute
        /// handlers, it raises no button-click event.
        /// </summary>
        void OnSoundClick()
        {
            soundManager.SetSoundEffect(false);
            btn_sound.gameObject.SetActive(false);
            btn_sound_mute.gameObject.SetActive(false);
            btn_sound_mute_adv.gameObject.SetActive(false);
            btn_sound_adv.gameObject.SetActive(false);
            current_sound.gameObject.SetActive(false);
            current_sound_mute.gameObject.SetActive(true);
        }

        /// <summary>
        /// Turns background music off, then updates the music toggles the same way OnSoundClick
        /// updates the sound toggles.
        /// </summary>
        void OnMusicClick()
        {
            soundManager.SetPlayBackSound(false);
            btn_music.gameObject.SetActive(false);
            btn_music_mute.gameObject.SetActive(false);
            btn_music_mute_adv.gameObject.SetActive(false);
            btn_music_adv.gameObject.SetActive(false);
            current_music.gameObject.SetActive(false);
            current_music_mute.gameObject.SetActive(true);
        }

        /// <summary>
        /// Turns sound effects back on. The click event is raised only after the setting is
        /// changed.
        /// </summary>
        void OnSoundMuteClick()
        {
            soundManager.SetSoundEffect(true);
            btn_sound.gameObject.SetActive(false);
            btn_sound_mute.gameObject.SetActive(false);
            btn_sound_mute_adv.gameObject.SetActive(false);
            btn_sound_adv.gameObject.SetActive(false);
            current_sound.gameObject.SetActive(true);
            current_sound_mute.gameObject.SetActive(false);
            GlobalDelegate.OnButtonClick();
        }

        void OnMusicMuteClick()
        {
            // Music is re-enabled before the check, so if nothing is playing the in-game track
            // starts looping.
            soundManager.SetPlayBackSound(true);

            if (!soundManager.IsBackSoundPlaying())
            {
                soundManager.PlayBacksound("Sounds/music_gaming", true, true);
            }

            btn_music.gameObject.SetActive(false);
            btn_music_mute.gameObject.SetActive(false);
            btn_music_mute_adv.gameObject.SetActive(false);
            btn_music_adv.gameObject.SetActive(false);
            current_music.gameObject.SetActive(true);
            current_music_mute.gameObject.SetActive(false);
            GlobalDelegate.OnButtonClick();
        }
        static Action afr = null;
    }
}
