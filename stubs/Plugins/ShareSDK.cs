// Stand-in for the ShareSDK social sign-in SDK (not the real SDK): the ShareSDK component,
// PlatformType and ResponseState. The user comes from the settings SHARESDK_USER_ID and
// SHARESDK_USER_NAME (environment variables), whatever the platform; without an id, GetUserInfo
// answers ResponseState.Fail.
using System;
using System.Collections;
using UnityEngine;

namespace cn.sharesdk.unity3d
{
	public enum PlatformType
	{
		Facebook,
		GooglePlus,
		WeChat
	}

	public enum ResponseState
	{
		Success = 1,
		Fail = 2,
		Cancel = 3
	}

	public delegate void UserInfoHandler(int reqID, ResponseState state, PlatformType type, Hashtable data);

	public class ShareSDK : MonoBehaviour
	{
		public UserInfoHandler showUserHandler;

		int lastReqID;

		/// <summary>Answers through showUserHandler on the next frame: the user's "nickname", or a
		/// failure with "msg" and "stack".</summary>
		public void GetUserInfo(PlatformType type)
		{
			int reqID = ++lastReqID;
			SdkCallbacks.Later(() =>
			{
				var data = new Hashtable();
				ResponseState state;
				if (string.IsNullOrEmpty(UserId()))
				{
					state = ResponseState.Fail;
					data["msg"] = type + " sign-in not available";
					data["stack"] = string.Empty;
				}
				else
				{
					state = ResponseState.Success;
					string name = Environment.GetEnvironmentVariable("SHARESDK_USER_NAME");
					data["nickname"] = string.IsNullOrEmpty(name) ? UserId() : name;
				}
				Debug.Log("[ShareSDK] GetUserInfo(" + type + "): " + state);
				showUserHandler?.Invoke(reqID, state, type, data);
			});
		}

		/// <summary>The signed-in user's "userID", or an empty table when there is none.</summary>
		public Hashtable GetAuthInfo(PlatformType type)
		{
			var info = new Hashtable();
			if (!string.IsNullOrEmpty(UserId()))
			{
				info["userID"] = UserId();
			}
			return info;
		}

		static string UserId() => Environment.GetEnvironmentVariable("SHARESDK_USER_ID");
	}
}
