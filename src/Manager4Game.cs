using UnityEngine;
using System;
using SA.Common.Pattern;
using Facebook.MiniJSON;
using Facebook.Unity;

public class Manager4Game : Singleton<Manager4Game>
{
    public class UserInfo
    {
        public string id;
        public string token;
        public string profileURL;
        public User.UserType userType;
    }

    public bool isLogin { get; private set; }
    public UserInfo user;
    public System.Action<bool, string> OnLogin;


    public bool isVisible;
    public bool isLoadInterstitial;


    public string id { get { return user != null ? user.id : string.Empty; }  }
    public string token { get { return user != null ? user.token : string.Empty;  }  }


    public bool isMember { get { return user != null; }  }
    
    public User.UserType GetUserType { get { return user != null ? user.userType : User.UserType.guest; } }
    void Awake()
    {
        DontDestroyOnLoad (gameObject);
        isLogin = false;
    }

    void Start()
    {
        GameConfig.Instance.Init ();

#if UNITY_IOS || UNITY_ANDROID
        UM_GameServiceManager.OnPlayerConnected += OnPlayerConnected;
        UM_GameServiceManager.OnPlayerDisconnected += OnPlayerDisconnected;
#endif
    }

#if UNITY_IOS || UNITY_ANDROID
    void OnPlayerConnected() {

        UserInfo userInfo = new UserInfo ();
        userInfo.id = UM_GameServiceManager.Instance.Player.PlayerId;
        userInfo.token = UM_GameServiceManager.Instance.Player.PlayerId;
        userInfo.profileURL = string.Empty;
        if (Application.platform == RuntimePlatform.Android) {
            userInfo.userType = User.UserType.google;
        }
        else {
            userInfo.userType = User.UserType.gamecenter;
        }
        onLoginSuccess (userInfo);
    }
    void OnPlayerDisconnected() {
        onLoginFail (string.Empty);
    }
#endif

    protected override void OnApplicationQuit()
    {
        base.OnApplicationQuit();
    }

    public void SignIn(User.UserType loginType, System.Action<bool, string> callBack)
    {
        isLogin = false;
        OnLogin = callBack;
        switch (loginType)
        {
            case User.UserType.facebook:

                FBManager.Login((success, error) =>
                    {
                        if (!success && !string.IsNullOrEmpty(error))
                        {
                            onLoginFail(error);
                        }
                        else if( FB.IsLoggedIn == false)
                        {
                            onLoginFail("Login cancelled by Player");
                        }
                        else
                        {	
                            UserInfo userInfo = new UserInfo();
                            userInfo.id = FBManager.accessToken.UserId;
                            userInfo.token = FBManager.accessToken.TokenString;
                            userInfo.userType = User.UserType.facebook;
                            userInfo.profileURL = string.Format ("http://graph.facebook.com/{0}/picture?&height={1}&type=normal&width={1}", FBManager.accessToken.UserId, 128);
                            onLoginSuccess(userInfo);
                        }
                    });

                break;

            case User.UserType.google:
            case User.UserType.gamecenter:
                #if UNITY_IOS || UNITY_ANDROID
                
                if (UM_GameServiceManager.Instance.ConnectionSate == UM_ConnectionState.CONNECTED) {
                    OnPlayerConnected();
                }
                else {
                    UM_GameServiceManager.Instance.Connect ();
                } 
                #endif
                break;
            
            case User.UserType.guest:
                onLoginSuccess(null);
                break;
        }
    }

    public void Logout()
    {
        isLogin = false;
        if (user != null)
        {
            switch (user.userType)
            {
                case User.UserType.facebook:
                    FBManager.Logout();
                    break;

                case User.UserType.google:
                    break;
                
                default:
                    break;
            }
            
            onLogout(string.Empty);
        }
    }

    public void onLogout(string result)
    {
        isVisible = false;
        if (isMember)
        {
            user = null;
        
            EFC.ResetInited();

            PlayerPrefsManager.ResetAlreadyLogin();

            Resources.UnloadUnusedAssets();
            System.GC.Collect();
            SceneManager.LoadLobbySceneToTitle ();
        }

    }

    public void onLoginSuccess(UserInfo userInfo)
    {
		user = userInfo;
		isLogin = true;

        if (OnLogin != null)
        {
            var callBack = OnLogin;
            OnLogin = null;
			callBack(true, string.Empty);
        }
    }

    public void DebugLogin()
    {
        user = new UserInfo ();
        user.id = "debugTest";
        user.token = "Test";
        user.profileURL = "http://cdn.avatars.example/images/avatares/2.png";
        isLogin = true;
    }

	public void onLoginFail(string errorResult)
	{
		isLogin = false;

        if (OnLogin != null)
        {
            var callBack = OnLogin;
            OnLogin = null;
			callBack(false, errorResult);
        }
	}

    public void LoadInterstitial()
    {
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                OnLoadInterstitial("");
                break;

            default:
                OnLoadInterstitial("");
                break;
        }
    }

    public void ShowInterstitial(Action callBack)
    {
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                {
                    if (isLoadInterstitial)
                    {
                        OnOpenInterstitial("");
                        InterstitialCallBack = callBack;
                        OnCloseInterstitial("");
                    }
                    else
                    {
                        LoadInterstitial();
                    }
                }
                break;

            default:
                {
                    if (isLoadInterstitial)
                    {
                        OnOpenInterstitial("");
                        InterstitialCallBack = callBack;
                        OnCloseInterstitial("");
                    }
                    else
                    {
                        LoadInterstitial();
                    }
                }
                break;
        }
    }

    public void OnLoadInterstitial(string result)
    {
        isLoadInterstitial = true;

    }

    public void OnOpenInterstitial(string result)
    {
        isLoadInterstitial = false;
    }

    static Action InterstitialCallBack = null;
    public void OnCloseInterstitial(string result)
    {
        if (InterstitialCallBack != null)
        {
            var callBack = InterstitialCallBack;
            InterstitialCallBack = null;
            callBack();
        }

        LoadInterstitial();
    }

    public void ShowBanner(TextAnchor anchor , int tagNum)
    {
    }

    public void HideBanner()
    {
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                break;

            default:
                break;
        }
    }

    public void GetServerURL()
    {
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                break;

            case RuntimePlatform.IPhonePlayer:
                break;

            default:
                break;
        }
    }

    public void SetServerURL(string url)
    {
		Debug.Log("URL : " + url);
        Config.BASE_URL = url;
    }
}
