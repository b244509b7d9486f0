/*
 * Wraps the Facebook Unity SDK for one scene object. Awake publishes the instance as main and
 * initializes the SDK if needed, and the public methods log in or out, share a link, send app
 * requests, query friends and post a screenshot. Login outcomes reach listeners through onLogin
 * with a bool, and logout through onLogout. Other SDK results are only serialized and written to
 * the log through FBLog.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Facebook.Unity;
using Facebook.MiniJSON;
using Json = Facebook.MiniJSON.Json;

public class FBAgent : MonoBehaviour
{
    [SerializeField] string HomePageUri;
    private FBOnLoginEvent m_OnLogin;
    private FBOnLogoutEvent m_OnLogout;

    /// <summary>
    /// Set by Awake with no check, so the last instance to wake replaces any earlier one; null
    /// until then.
    /// </summary>
    private static FBAgent m_Main = null;
    public static FBAgent main
    {
        get { return m_Main; }
    }
	
    /// <summary>
    /// Created on first access, so listeners can be added before any login completes.
    /// </summary>
    public FBOnLoginEvent onLogin
    {
        get
        {
            if(m_OnLogin == null)
            {
                m_OnLogin = new FBOnLoginEvent();
            }

            return m_OnLogin;
        }
    }

    public FBOnLogoutEvent onLogout
    {
        get
        {
            if(m_OnLogout == null)
            {
                m_OnLogout = new FBOnLogoutEvent();
            }
            return m_OnLogout;
        }
    }
    void Awake()
    {
        m_Main = this;
        // Skipping Init when the SDK is already up keeps a second agent from initializing it
        // again.
        if (!FB.IsInitialized)
        {
            // Initialize the Facebook SDK
            FB.Init(OnInitComplete, OnHideUnity);
        }
    }
    public bool IsLoggedIn()
    {
        return FB.IsLoggedIn;
    }
    void OnInitComplete()
    {
        if (FB.IsInitialized)
        {
            FBLog("FB init Succeed.");
            if (AccessToken.CurrentAccessToken != null)
            {
                
            }
        }
        else
        {
            FBLog("FB init Failed.");
        }
    }

    void OnHideUnity(bool isUnityShown)
    {
        FBLog(isUnityShown ? "Unity Shown" : "Unity not Shown");
    }

    /// <summary>
    /// Needs the SDK initialized, otherwise it only logs; the result goes to OnLoginComplete.
    /// </summary>
    public void Login()
    {
        if (FB.IsInitialized)
        {
            // Define the permissions
            var perms = new List<string>() { FBPermissions.email, FBPermissions.public_profile, FBPermissions.user_friends };
            FB.LogInWithReadPermissions(perms, OnLoginComplete);
        }
        else
        {
            FBLog("Login Failed becuase FB not init.");
        }
    }

    public void Logout()
    {
        // Does nothing unless initialized and logged in, so onLogout fires only after an actual
        // log-out call.
        if(FB.IsInitialized && FB.IsLoggedIn)
        {
            FB.LogOut();
            FBLog("登出成功");
            onLogout.Invoke();
        }
    }

    /// <summary>
    /// Also receives publish-permission logins from GetPublishAction; onLogin gets the current
    /// login state whether the user finished, cancelled or failed.
    /// </summary>
    void OnLoginComplete(ILoginResult loginResult)
    {
        if (FB.IsLoggedIn)
        {
            FBLog("Login Succeed.");
            FBLog(AccessToken.CurrentAccessToken.ToJson());
        }
        else
        {
            FBLog("Login Failed.");
        }
        onLogin.Invoke(FB.IsLoggedIn);
        FBLog(Json.Serialize(loginResult));
    }

    public void ShareLink()
    {
        if(FB.IsLoggedIn)
        {
            FB.ShareLink(new Uri("https://www.facebook.com/example-game-page/"), "游戏FB首页", "这是我们游戏的FB首页，好像很厉害的样子",
                null, OnShareLinkComplete);
        }
        else
        {
            FBLog("分享link失败，请先登录");
        }
    }

    void OnShareLinkComplete(IShareResult shareResult)
    {
       FBLog(Json.Serialize(shareResult));
    }

    public void AppRequestWithAppUsers()
    {
        var message = "快来和我一起玩呀";
        // The app_users filter limits the request dialog to friends who already use the app; the
        // next method uses app_non_users for the others.
        var filters = new List<object>() { "app_users" };
        FB.AppRequest(message, null, filters, null, null, "i am data~~~", "来玩呀~", AppRequestCallback);
    }

    public void AppRequestWithAppNonUsers()
    {
        var message = "快来和我一起玩呀";
        var filters = new List<object>() { "app_non_users" };
        FB.AppRequest(message, null, filters, null, null, "i am data~~~", "来玩呀~", AppRequestCallback);
    }

    void AppRequestCallback(IAppRequestResult result)
    {
        FBLog(Json.Serialize(result));
    }

    public void GetUserFriends()
    {
		FB.API ("/me/friends", HttpMethod.GET, GetUserFriendsCallback,new Dictionary<string ,string >() {{"xxx","yyy"}});
    }

    void GetUserFriendsCallback(IGraphResult result)
    {
        FBLog(Json.Serialize(result));
    }

    public void ShareScreenshot()
    {
        var height = Screen.height;
        var width = Screen.width;
        // ReadPixels copies from the active render target into this RGB24 texture sized to the
        // screen, so the image depends on when in the frame this runs.
        var tex = new Texture2D(width, height, TextureFormat.RGB24, false);
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        var wwwForm = new WWWForm();
        wwwForm.AddBinaryData("image", tex.EncodeToJPG(), "screenShot.jpg");
        // The texture can be destroyed once its JPG bytes are in the form.
        Destroy(tex);
        wwwForm.AddField("caption", "老子就是吊，老子就是狂，快来和老子一起玩", System.Text.Encoding.UTF8);
        FB.API("/me/photos", HttpMethod.POST, ShareScreenshotCallback, wwwForm);
    }

    void ShareScreenshotCallback(IGraphResult result)
    {
        FBLog(Json.Serialize(result));
    }

    void FBLog(string msg)
    {
        Debug.Log("[FBLog]" + msg);
    }
	public void  GetPublishAction(){
		FB.LogInWithPublishPermissions (new List<string>{FBPermissions.publish_actions}, OnLoginComplete);
	}
}
