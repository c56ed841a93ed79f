/*
 * On Awake, sets Unity's target frame rate to FramesPerSecond and logs only when the value
 * actually changes.
 */
using UnityEngine;

public class SetFrameRate : MonoBehaviour 
{
	public int FramesPerSecond = 30;
	
	void Awake ()
	{
        if (Application.targetFrameRate != FramesPerSecond)
        {
            Logger.Instance.Log("Setting framerate to " + FramesPerSecond);
            Application.targetFrameRate = FramesPerSecond;
        }
	}
}
