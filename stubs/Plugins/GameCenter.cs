// Stand-in for the iOS Native plugin's Game Center login (not the real plugin): GameCenterManager,
// ISN_Result, ISN_Error and GK_Player. The player comes from the settings GAMECENTER_PLAYER_ID and
// GAMECENTER_PLAYER_ALIAS (environment variables); without an id, Init reports a failed result.
// (The plugin's enums, GK_* and ISN_*, are in the game's own folder.)
using System;
using UnityEngine;

public static class GameCenterManager
{
	/// <summary>GameKit's "not supported" error code.</summary>
	public const int NotAvailableErrorCode = 15;

	public static event Action<ISN_Result> OnAuthFinished;

	/// <summary>The signed-in player; null until Init has succeeded.</summary>
	public static GK_Player Player { get; private set; }

	/// <summary>Signs in on the next frame, as the real login answers after Init returns.</summary>
	public static void Init()
	{
		SdkCallbacks.Later(() =>
		{
			string id = Environment.GetEnvironmentVariable("GAMECENTER_PLAYER_ID");
			ISN_Result result;
			if (string.IsNullOrEmpty(id))
			{
				result = new ISN_Result(new ISN_Error(NotAvailableErrorCode, "Game Center not available"));
				Debug.Log("[GameCenter] sign-in failed: Game Center not available");
			}
			else
			{
				string alias = Environment.GetEnvironmentVariable("GAMECENTER_PLAYER_ALIAS");
				Player = new GK_Player(id, string.IsNullOrEmpty(alias) ? id : alias);
				result = new ISN_Result(null);
				Debug.Log("[GameCenter] signed in as " + Player.Id + " (" + Player.Alias + ")");
			}
			OnAuthFinished?.Invoke(result);
		});
	}
}

public class ISN_Result
{
	public ISN_Result(ISN_Error error)
	{
		Error = error;
	}

	public ISN_Error Error { get; private set; }
	public bool IsSucceeded => Error == null;
}

public class ISN_Error
{
	public ISN_Error(int code, string description)
	{
		Code = code;
		Description = description;
	}

	public int Code { get; private set; }
	public string Description { get; private set; }
}

public class GK_Player
{
	public GK_Player(string id, string alias)
	{
		Id = id;
		Alias = alias;
	}

	public string Id { get; private set; }
	public string Alias { get; private set; }
}
