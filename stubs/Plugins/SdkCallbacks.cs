// Helper for the SDK stand-ins in this folder (not part of any SDK): delivers an SDK's answer on
// the next frame, as the real SDKs answer from native code after the call has returned.
using System;
using System.Collections.Generic;
using UnityEngine;

public class SdkCallbacks : MonoBehaviour
{
	static SdkCallbacks instance;
	static readonly List<Action> pending = new List<Action>();

	/// <summary>Runs the answer in the Update of the next frame.</summary>
	public static void Later(Action answer)
	{
		if (instance == null)
		{
			// No runner (first call, or the engine was reset): answers from before are dropped.
			pending.Clear();
			var go = new GameObject("SdkCallbacks");
			DontDestroyOnLoad(go);
			instance = go.AddComponent<SdkCallbacks>();
		}
		pending.Add(answer);
	}

	void Update()
	{
		var due = pending.ToArray();
		pending.Clear();
		foreach (var answer in due)
		{
			answer();
		}
	}
}
