/*
 * Downloads an image from a URL on a new GameObject made by Create, and reports the texture
 * through OnLoad, or null on any error.
 */
using UnityEngine;
using System.Collections;

public class WWWTextureLoader : MonoBehaviour {
    private string _url;

    /// <summary>
    /// The empty starting delegate lets OnLoad be invoked without a null check.
    /// </summary>
    public event System.Action<Texture2D> OnLoad = delegate { };

    public static WWWTextureLoader Create() {
        return new GameObject("WWWTextureLoader").AddComponent<WWWTextureLoader>();
    }

    public void LoadTexture( string url ) {
        _url = url;
        StartCoroutine(LoadCoroutine());
    }

    private IEnumerator LoadCoroutine() {
        WWW www = new WWW(_url);
        yield return www;
        if ( www.error == null ) {
            OnLoad( www.texture );
        }else {
            OnLoad( null );
        }
        // Frees the request's buffers now rather than at garbage collection.
        www.Dispose();
    }
}
