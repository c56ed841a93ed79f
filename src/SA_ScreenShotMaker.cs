/*
 * Captures the full screen into a new RGB texture and delivers it through OnScreenshotReady.
 */
using System.Collections;
using UnityEngine;

public class SA_ScreenShotMaker : SA_Singleton<SA_ScreenShotMaker> {

    public System.Action<Texture2D> OnScreenshotReady;

    public void GetScreenshot() {
        StartCoroutine(SaveScreenshot());
    }


    IEnumerator SaveScreenshot() {
        // ReadPixels needs a fully rendered frame, so the capture waits until the frame ends.
        yield return new WaitForEndOfFrame();

        int width = Screen.width;
        int height = Screen.height;
        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);

        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        tex.Apply();

        if (OnScreenshotReady != null)
            OnScreenshotReady(tex);
    }
}
