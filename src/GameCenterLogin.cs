/*
 * Login panel that starts the player in one of two ways. One is the connection handler's own path,
 * with a generated ID for guest play. The other is a social login run through ShareSDK, which
 * shows a connecting popup and requests user info. The ShareSDK callback stores the returned ID
 * and name with the connection handler, then enables the connection. Once the handler reports the
 * player online, the panel deactivates itself and may show the tutorial tip.
 */
using UnityEngine;
using System;
using cn.sharesdk.unity3d;
using System.Collections;

public class GameCenterLogin : MonoBehaviour {

	public enum LoginType			
	{
		GameCenter,
		WeChat,
		Facebook,
		GooglePlus,
		Guest
	}

    public TutorialAndGameCenterTip Tips;

    ShareSDK shareSdk;
	GameObject gamecenterBtn;
	GameObject googleBtn;

	void Start () 
	{
		Singleton<ConnectionHandling.ConnectionHandler>.Instance.OnlineStatusChanged += OnlineStatusChanged;
		gamecenterBtn = transform.Find ("LogInButtons/gamecenterLogIn").gameObject;
		googleBtn = transform.Find ("LogInButtons/googleLogin").gameObject;
		// The game-center button is shown only on iOS players.
		gamecenterBtn.SetActive (Application.platform == RuntimePlatform.IPhonePlayer);
		shareSdk = GameObject.Find("ShareSdk").GetComponent<ShareSDK> ();
		//设置用户信息回调方法
		shareSdk.showUserHandler = OnGetUserInfoResultHandler;
	}

    void OnDestroy()
    {
        Singleton<ConnectionHandling.ConnectionHandler>.Instance.OnlineStatusChanged -= OnlineStatusChanged;
    }

    public void LoginWithGameCenter () 
	{
        Singleton<ConnectionHandling.ConnectionHandler>.Instance.EnableWithGameCenter(true);
	}

    /// <summary>
    /// Guest path: a fresh ID is generated before the connection is enabled with game center off.
    /// LoginGame's default case repeats these steps.
    /// </summary>
    public void LoginWithoutGameCenter()
    {
		Singleton<ConnectionHandling.ConnectionHandler>.Instance.GenerateId ();
		Singleton<ConnectionHandling.ConnectionHandler>.Instance.EnableWithGameCenter (false);

        if(Application.platform == RuntimePlatform.IPhonePlayer)
            Tips.ShowSpringboardTooltip();
	}

	public void LoginWeChat()
	{
		LoginGame (LoginType.WeChat);
	}

	public void FaceBookLogin()
	{
		LoginGame (LoginType.Facebook);
	}

	public void GooglePlusLogin()
	{
		LoginGame (LoginType.GooglePlus);
	}

	public void LoginGame(LoginType t) {
		switch (t) {
		case LoginType.GameCenter:
			Singleton<ConnectionHandling.ConnectionHandler>.Instance.EnableWithGameCenter (true);
			break;
		case LoginType.WeChat:			
		case LoginType.Facebook:
		case LoginType.GooglePlus:				
            if (Application.platform == RuntimePlatform.IPhonePlayer)
                this.Tips.ShowSpringboardTooltip();
			Singleton<ConnectionHandling.ConnectionHandler>.Instance.ShowConnectingPopup ();
			// The LoginType name is parsed into ShareSDK's PlatformType. Each social member
			// therefore needs a PlatformType member of the same name, e.g. LoginType.Facebook
			// becomes PlatformType.Facebook.
			shareSdk.GetUserInfo ( (PlatformType) Enum.Parse(typeof(PlatformType), t.ToString())  );
			break;
		// Reached by LoginType.Guest.
		default:
			//start game without login
			Singleton<ConnectionHandling.ConnectionHandler>.Instance.GenerateId ();
			Singleton<ConnectionHandling.ConnectionHandler>.Instance.EnableWithGameCenter (false);
			if (Application.platform == RuntimePlatform.IPhonePlayer)
				this.Tips.ShowSpringboardTooltip ();
			break;
		}
	}

	void OnGetUserInfoResultHandler (int reqID, ResponseState state, PlatformType type, Hashtable result)
	{
		print ("OnGetUserInfoResultHandler:" + state + "");
		// The popup opened in LoginGame is hidden on every outcome, including failure and cancel.
		Singleton<ConnectionHandling.ConnectionHandler>.Instance.HideConnectingPopup ();
		//state 1 成功, 2 失败, 3 取消
		if (state == ResponseState.Success) 
		{
			string name = "TestAlias";
			// "nickname" wins over "name", and a fixed placeholder is kept if neither key exists.
			// The ID below follows the same pattern, with "userID" winning over "uid".
			if (result.ContainsKey ("nickname")) {
				name = result ["nickname"].ToString();
			} else if (result.ContainsKey ("name")) {
				name = result ["name"].ToString ();
			}

			Hashtable authInfo = shareSdk.GetAuthInfo (type);
			string userID = "TestUser";
			if (authInfo.ContainsKey ("userID")) {
				userID = authInfo ["userID"].ToString();
			} else if (authInfo.ContainsKey ("uid")) {
				userID = authInfo ["uid"].ToString ();
			}

			print ("userID:" + userID + ",name:" + name);
			Singleton<ConnectionHandling.ConnectionHandler>.Instance.SaveLogUser (userID, name);
			// Social logins enable the connection with game center off, after SaveLogUser has
			// stored the credentials.
			Singleton<ConnectionHandling.ConnectionHandler>.Instance.EnableWithGameCenter (false);
		}
		else if (state == ResponseState.Fail) 
		{
			Debug.Log ("fail! throwable stack = " + result ["stack"] + "; error msg = " + result ["msg"]);
		}
		else if (state == ResponseState.Cancel) 
		{
			Debug.Log ("cancel !");
		}
	}

	/// <summary>
	/// Only the change to online acts; going offline leaves the panel as it is.
	/// </summary>
	private void OnlineStatusChanged(bool isOnline) {
		if (isOnline) 
		{
            gameObject.SetActive(false);

            if (Singleton<TipsService>.Instance.Tutorial_ShouldShow())
            {
                Tips.ShowTutorialTooltip();
            }
        }
	}
}
