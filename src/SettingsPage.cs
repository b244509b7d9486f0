/*
 * Settings popup that switches sound effects and music through SoundManager, with a pair of on and
 * mute buttons for each so that one button of a pair is visible at a time. Active reads the
 * current SoundManager flags to choose which button of each pair shows and subscribes
 * RefreshFBObject to FBAgent.main.onLogin, and Hide removes that listener. The other buttons close
 * the page, send ONEXITGAME to the SDK manager, or log in and out through FBAgent.main.
 */
using LuaFramework;
using PribeZa.UI;
using UnityEngine;
using UnityEngine.UI;

public class SettingsPage : GamePage
{
    Button close;
    Button menu;
    Button btn_sound;
    Button btn_music;
    Button btn_sound_mute;
    Button btn_music_mute;
    Button btn_fblogin;
    Button btn_fblogout;
    SoundManager soundManager;
    string[] m_MessageList = new string[] { };
    public SettingsPage() : base(UIType.Normal, UIMode.DoNothing, UICollider.None)
    {
    }
    public override void Awake(GameObject go)
    {
        // SoundManager is fetched once here and used by every toggle handler and by Active.
        base.Awake(go);
        soundManager = AppFacade.Instance.GetManager<SoundManager>("SoundManager");
        Controller.Instance.RegisterViewCommand(this, m_MessageList);
        close = transform.Find("Frame/Button-Restart").GetComponent<Button>();
        menu = transform.Find("Frame/Buttons/Button-Menu").GetComponent<Button>();
        btn_sound = transform.Find("Frame/Buttons/Button-Sound").GetComponent<Button>();
        btn_music = transform.Find("Frame/Buttons/Button-Music").GetComponent<Button>();
        btn_sound_mute = transform.Find("Frame/Buttons/Button-Sound-mute").GetComponent<Button>();
        btn_music_mute = transform.Find("Frame/Buttons/Button-Music-mute").GetComponent<Button>();
        btn_fblogin = transform.Find("Frame/Buttons/Button-login").GetComponent<Button>();
        btn_fblogout = transform.Find("Frame/Buttons/Button-logout").GetComponent<Button>();
        btn_fblogin.onClick.AddListener(OnLoginClick);
        btn_fblogout.onClick.AddListener(OnLogoutClick);
        close.onClick.AddListener(OnCloseClick);
        menu.onClick.AddListener(OnMenuClick);
        btn_sound.onClick.AddListener(OnSoundClick);
        btn_music.onClick.AddListener(OnMusicClick);
        btn_sound_mute.onClick.AddListener(OnSoundMuteClick);
        btn_music_mute.onClick.AddListener(OnMusicMuteClick);
    }
    public void OnCloseClick()
    {
        TTUIPage.ClosePage(this);
    }
    public void OnMenuClick()
    {
        AppFacade.Instance.GetManager<SDKManager>("SDKManager").CallSDK(SDKType.ONEXITGAME);
    }
    public void OnSoundClick()
    {
        // Clicking the visible on button turns effects off and swaps in the mute button;
        // OnSoundMuteClick reverses this.
        soundManager.SetSoundEffect(false);
        btn_sound.gameObject.SetActive(false);
        btn_sound_mute.gameObject.SetActive(true);
    }
    public void OnMusicClick()
    {
        soundManager.SetPlayBackSound(false);
        btn_music.gameObject.SetActive(false);
        btn_music_mute.gameObject.SetActive(true);
    }
    public void OnSoundMuteClick()
    {
        soundManager.SetSoundEffect(true);
        btn_sound.gameObject.SetActive(true);
        btn_sound_mute.gameObject.SetActive(false);
        // OnButtonClick runs after effects are switched back on, and neither of the off handlers
        // calls it.
        GlobalDelegate.OnButtonClick();
    }
    public void OnMusicMuteClick()
    {
        soundManager.SetPlayBackSound(true);
        btn_music.gameObject.SetActive(true);
        btn_music_mute.gameObject.SetActive(false);
        // Re-enabling music also restarts the menu track right away.
        soundManager.PlayBacksound("Sounds/music_menu", true, true);
        GlobalDelegate.OnButtonClick();
    }
    public void OnLoginClick()
    {
        // Login is requested only when not already logged in, and the login button is hidden
        // immediately instead of waiting for onLogin.
        if (FBAgent.main.IsLoggedIn() == false)
        {
            FBAgent.main.Login();
            btn_fblogin.gameObject.SetActive(false);
        }
        GlobalDelegate.OnButtonClick();
    }

    public void OnLogoutClick()
    {
        FBAgent.main.Logout();
        RefreshFBObject();
        GlobalDelegate.OnButtonClick();
    }
    public override void Active()
    {
        base.Active();
        // Paired with RemoveListener in Hide, so the listener is attached only while the page is
        // showing.
        FBAgent.main.onLogin.AddListener(RefreshFBObject);

        bool soundCanPlay = soundManager.CanPlaySoundEffect();
        btn_sound.gameObject.SetActive(soundCanPlay);
        btn_sound_mute.gameObject.SetActive(!soundCanPlay);

        bool musicCanPlay = soundManager.CanPlayBackSound();
        btn_music.gameObject.SetActive(musicCanPlay);
        btn_music_mute.gameObject.SetActive(!musicCanPlay);
    }

    public override void Hide()
    {
        base.Hide();
        FBAgent.main.onLogin.RemoveListener(RefreshFBObject);
    }
    public override void Refresh()
    {
        base.Refresh();
        RefreshFBObject();
    }
    private void RefreshFBObject(bool isLogin)
    {
        // Both the login and logout buttons end up hidden whatever the argument; the parameterless
        // overload used by Refresh and OnLogoutClick passes its result into this one.
        btn_fblogin.gameObject.SetActive(false);
        btn_fblogout.gameObject.SetActive(false);
    }
    private void RefreshFBObject()
    {
        var isLoggedIn = FBAgent.main.IsLoggedIn();
        RefreshFBObject(isLoggedIn);
    }
}
