/*
 * Loads scenes behind a fade-in loading overlay provided by the SceneLoaderBehavior on the
 * SystemScripts object.
 */
using System.Collections.Generic;
using UnityEngine;

public class SceneLoader
{

	public static void LoadScene(string name)
	{
		var systemScripts = GameObject.Find("SystemScripts");
		if (systemScripts == null)
		{
			Singleton<Logger>.Instance.LogError("Cannot load scene! SystemScripts is not present!");
			return;
		}
		systemScripts.GetComponent<SceneLoaderBehavior>().ShowLoading(() => Application.LoadLevel(name));
	}

	public static void LoadMainSceneTo(MainSceneState state, bool animate = false)
	{
		var args = new Dictionary<string, object>();
		args.Add("screen", state);
		args.Add("animate", animate);
		// The focus command is sent before any scene load, with the target screen and animate flag
		// in its parameters.
		Singleton<Server>.Instance.Send(new InternalCommand("mainscreen.focusscreen", args));

		// If MainScene is already loaded only the command is sent, with no reload.
		if (Application.loadedLevelName != "MainScene")
		{
			LoadScene("MainScene");
		}
	}

	public static void LoadArenaAfterMatch()
	{
		ArenaScript.ShouldAnimateResults = true;
		LoadScene("ArenaScene");
	}
}
