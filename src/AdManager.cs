/*
 * Wraps a rewarded-video ad SDK as a persistent singleton. Awake initializes the SDK, and its init
 * callback calls PreloadAd, which registers every ad callback and starts preloading. Callers check
 * CanShowRewardedVideo, then ShowRewardedVideo stores their reward callback on the instance and
 * shows the ad. When the SDK reports a reward, DoRewardedAction saves the current time in
 * PlayerPrefs and passes the reward amount to the stored callback once. That saved time drives a
 * cooldown, five minutes by default, which CanShowRewardedVideo checks through 上次广告时间差秒. Update
 * separately turns the Escape key into a quit-confirmation popup.
 */
using System;
using UnityEngine;
using Together;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;

public class AdManager : MonoBehaviour
{
	/// <summary>
	/// Set by the first Awake; the static methods below read it, so that Awake must have run before
	/// they are called.
	/// </summary>
	public static AdManager Instance;
    //5分钟广告
    public const double adSeconds = 5 * 60;
    public const int jiangli = 200;//领奖显示的数量
    private const string AndroidChineseSceneId = "YOUR_ANDROID_CN_SCENE_ID";
    private const string GooglePlaySceneId = "YOUR_GOOGLE_PLAY_SCENE_ID";
    private const string iOSSceneId = "YOUR_IOS_SCENE_ID";

    private string AndroidChineseId = "YOUR_ANDROID_CN_APP_ID";
    private string GooglePlayId = "YOUR_GOOGLE_PLAY_APP_ID";
    private string iOSId = "YOUR_IOS_APP_ID";
    private string placementID = "1";


    /// <summary>
    /// Pending reward callback and amount. ShowRewardedVideo sets the callback, the SDK reward
    /// callback sets the amount, and DoRewardedAction clears both after one use.
    /// </summary>
    private Action<int> rewardedAction;
    private int rewardedCount;

    void Awake()
    {
        // A second copy, for example from reloading a scene that holds this object, destroys
        // itself, so only the first instance keeps receiving SDK callbacks.
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(this);

        TGSDK.SetDebugModel(Debug.isDebugBuild);

        // PreloadAd runs only after the SDK reports that init finished, so this callback is
        // assigned before Initialize is called.
        TGSDK.SDKInitFinishedCallback = (msg) =>
        {
            Debug.Log("PreloadAdSuccessCallback : " + msg);
            PreloadAd();
        };

        TGSDK.Initialize(AndroidChineseId);

    }

    public void PreloadAd()
    {
        // Every handler is assigned before TGSDK.PreloadAd at the end, so preload results reach
        // these handlers.
        TGSDK.PreloadAdSuccessCallback = (msg) =>
        {
            Debug.Log("PreloadAdSuccessCallback : " + msg);

            // The message holds comma-separated scene ids; for "a,b", scenes a and b each get
            // their four parameters logged.
            string[] scenes = Regex.Split(msg, ",", RegexOptions.IgnoreCase);

            foreach (var scene in scenes)
            {
                Debug.Log(string.Format("TGSDK Scene [{0}] Parameter [intParam] = {1}", scene, TGSDK.GetIntParameterFromAdScene(scene, "intParam", -44)));
                Debug.Log(string.Format("TGSDK Scene [{0}] Parameter [floatParam] = {1}", scene, TGSDK.GetFloatParameterFromAdScene(scene, "floatParam", -44.44f)));
                Debug.Log(string.Format("TGSDK Scene [{0}] Parameter [stringParam] = {1}", scene, TGSDK.GetStringParameterFromAdScene(scene, "stringParam", "NONE")));
                Debug.Log(string.Format("TGSDK Scene [{0}] Parameter [imageParam] = {1}", scene, TGSDK.GetStringParameterFromAdScene(scene, "imageParam", String.Empty)));

            }
        };

        TGSDK.PreloadAdFailedCallback = (msg) =>
        {
            Debug.Log("PreloadAdFailedCallback : " + msg);
        };

        TGSDK.CPAdLoadedCallback = (msg) =>
        {
            Debug.Log("CPAdLoadedCallback : " + msg);
        };

        TGSDK.VideoAdLoadedCallback = (msg) =>
        {
            Debug.Log("VideoAdLoadedCallback : " + msg);
        };

        TGSDK.AdShowSuccessCallback = (msg) =>
        {
            Debug.Log("AdShowSuccessCallback : " + msg);
        };

        TGSDK.AdShowFailedCallback = (msg) =>
        {
            Debug.Log("AdShowFailedCallback : " + msg);
        };

        TGSDK.AdCompleteCallback = (msg) =>
        {
            Debug.Log("AdCompleteCallback : " + msg);
        };

        TGSDK.AdCloseCallback = (msg) =>
        {
            Debug.Log("AdCloseCallback : " + msg);
        };

        TGSDK.AdClickCallback = (msg) =>
        {
            Debug.Log("AdClickCallback : " + msg);
        };

        //视频完整看完了，应该给奖励
        TGSDK.AdRewardSuccessCallback = (msg) =>
        {
            Debug.LogWarning("AdRewardSuccessCallback奖励获取成功 : " + msg);
            // The amount passed to the reward callback is fixed here at 10; DoRewardedAction sets
            // it back to zero afterwards.
            rewardedCount = 10;
            DoRewardedAction();
        };

        TGSDK.AdRewardFailedCallback = (msg) =>
        {
            Debug.Log("AdRewardFailedCallback : " + msg);
        };

        TGSDK.PreloadAd();
    }
	public static void ShowRewardedVideo(Action<int> rewardedAction = null, string placementID = "1")
    {
		// The callback is stored even when no ad can be shown, and it then waits there until a
		// later reward success.
		Instance.rewardedAction = rewardedAction;
		
        string sceneId = AndroidChineseSceneId;

        // When the SDK has a CP image, it is shown and reported closed before the video ad itself
        // is shown.
        if (TGSDK.CouldShowAd(sceneId))
        {
            string cpImagePath = TGSDK.GetCPImagePath(sceneId);
            if (cpImagePath != null)
            {
                Debug.Log("cpImagePath : " + cpImagePath);
                TGSDK.ShowCPView(sceneId);
                TGSDK.ReportCPClose(sceneId);
            }
            TGSDK.ShowAd(sceneId);
        }
        else
        {
            Debug.Log("Scene " + sceneId + " could not to show");
        }
    }


    /// <summary>
    /// Returns the seconds since the time saved under this key, or int.MaxValue when none was
    /// saved, so an ad never shown counts as past any cooldown. The stored string is a
    /// DateTime.ToBinary value written by SaveNowTime.
    /// </summary>
    public static double 上次广告时间差秒(string placementID = "1")
    {
        if (!PlayerPrefs.HasKey(placementID))
        {
            return int.MaxValue;
        }
        DateTime now = DateTime.Now;
        DateTime old = DateTime.FromBinary(long.Parse(PlayerPrefs.GetString(placementID)));
        TimeSpan span = now - old;
        return span.TotalSeconds;
    }

    //可以显示视频广告返回true，不能返回false
    public static bool CanShowRewardedVideo(double time = adSeconds, string placementID = "1")
    {
        if (PlayerPrefs.HasKey(placementID))
        {
            double spanSeconds = 上次广告时间差秒(placementID);
            // With the default 300-second wait and a reward 240 seconds ago, 240 < 300, so this
            // logs 60 seconds left and returns false. When no key is saved, the cooldown check is
            // skipped.
            if (spanSeconds < time)
            {
                Debug.Log("再等待：" + (time - spanSeconds) + "秒");
                return false;
            }
        }

        string sceneId = AndroidChineseSceneId;
        // Once past the cooldown, the answer depends only on whether the SDK can show an ad for
        // the scene.
        return TGSDK.CouldShowAd(sceneId);
    }

    private void SaveNowTime(string placementID)
    {
        //int -2147483648 ~ 2147483647
        //long -9223372036854775808～9223372036854775807
        PlayerPrefs.SetString(placementID, DateTime.Now.ToBinary().ToString());
        // Writes to disk right away, so the cooldown time survives an unexpected exit.
        PlayerPrefs.Save();
    }

    private void DoRewardedAction()
    {
        // The time is saved before the callback runs, so a callback that calls
        // CanShowRewardedVideo already sees the new cooldown.
        SaveNowTime(placementID);
        if (rewardedAction != null)
        {
            rewardedAction(rewardedCount);
        }
        // Clearing here means each stored callback fires at most once.
        rewardedAction = null;
        rewardedCount = 0;
    }

    PopupWithButtons progressPopup = null;
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // The first Escape opens a two-button quit dialog; Application.Quit runs only if the
            // player picks yes.
            if (progressPopup == null)
            {
                progressPopup = PopupShower.CreatePopup().
                               SetTitle(Localization.Translate("quit")).
                               SetMessage(Localization.Translate("Quit game now?")).
                               SetMode(ButtonsMode.TwoButtons);
                progressPopup.Show(yes => {
                    if (yes)
                        Application.Quit();
                });
            }
            else
            {
                // Hide destroys the dialog when its animation ends; the reference then reads as
                // null, so the next press builds a new one.
                progressPopup.Hide();
            }
        }

    }
}
