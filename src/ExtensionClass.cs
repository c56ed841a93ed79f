/*
 * Static extension helpers. They convert between string-keyed dictionaries and SmartFoxServer
 * SFSObject, give RectTransform size and anchor shortcuts, and do integer clamping and percentage
 * math. They also schedule a delayed callback with a DOTween sequence.
 */
using Sfs2X.Entities.Data;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public static class ExtensionClass {

	public static SFSObject ToSFSObject(this Dictionary<string, object> dict)
	{
		SFSObject sfsDict = new SFSObject();

		foreach( KeyValuePair<string, object> pair in dict )
		{
			// GetType is called on each value, so a null value throws here. Values that are not
			// int, float, double, string or bool are skipped without notice.
			System.Type t = pair.Value.GetType();
			if( t == typeof(int) )
			{
				sfsDict.PutInt( pair.Key, (int) pair.Value );
			}
			else if( t == typeof(float) )
			{
				sfsDict.PutFloat( pair.Key, (float) pair.Value );
			}
			else if( t == typeof(double) )
			{
				sfsDict.PutDouble( pair.Key, (double) pair.Value );
			}
			else if( t == typeof(string) )
			{
				// Strings are stored with PutUtfString.
				sfsDict.PutUtfString( pair.Key, (string) pair.Value );
			}
			else if( t == typeof(bool) )
			{
				sfsDict.PutBool( pair.Key, (bool) pair.Value );
			}
		}

		return sfsDict;
	}

	public static Dictionary<string, object> ToDictionary(this SFSObject o)
	{
		Dictionary<string,object> dict = new Dictionary<string, object>();

		string[] keys = o.GetKeys();
		foreach( string k in keys )
		{
			object v = o.GetValue<object>( k );
			// Each value is stored as the object GetValue returns, with no type conversion.
			dict.Add(k,v);
		}

		return dict;
	}

    public static RectTransform ToRect(this Transform trans)
    {
        // The cast throws InvalidCastException when the transform is not a RectTransform.
        return (RectTransform) trans;
    }

    /// <summary>
    /// Reads the computed rect, which can differ from sizeDelta when the anchors are apart.
    /// </summary>
    public static float GetWidth(this RectTransform trans)
    {
        return trans.rect.width;
    }

    public static float GetHeight(this RectTransform trans)
    {
        return trans.rect.height;
    }

    public static Vector2 GetSize(this RectTransform trans)
    {
        return trans.rect.size;
    }

    public static void SetWidth(this RectTransform trans, float width)
    {
        // Writes sizeDelta, which equals the width only when both horizontal anchors coincide; the
        // vertical part is kept.
        trans.sizeDelta = new Vector2(width, trans.sizeDelta.y);
    }

    public static void SetHeight(this RectTransform trans, float height)
    {
        trans.sizeDelta = new Vector2(trans.sizeDelta.x, height);
    }

    /// <summary>
    /// Pivot and both anchors go to one normalized point; for example, (0.5, 0.5) centers the rect
    /// on its parent's center.
    /// </summary>
    public static void SetPivotAndAnchors(this RectTransform trans, Vector2 aVec)
    {
        trans.pivot = aVec;
        trans.anchorMin = aVec;
        trans.anchorMax = aVec;
    }

    public static void SetDefaultScale(this RectTransform trans)
    {
        trans.localScale = Vector3.one;
    }

    public static int Clamp(this int value, int min, int max)
    {
        return Mathf.Clamp(value, min, max);
    }

    /// <summary>
    /// 20 increased by 25 percent gives 25.
    /// </summary>
    public static int IncreaseWithPercent(this int value, int percent)
    {
        // Integer math truncates: 10 increased by 15 percent is 10 + 150/100 = 11.
        return value + value * percent / 100;
    }

    /// <summary>
    /// 20 decreased by 25 percent gives 15.
    /// </summary>
    public static int DecreaseWithPercent(this int value, int percent)
    {
        // The removed amount truncates as well: 10 decreased by 15 percent is 10 - 1 = 9.
        return value - value * percent / 100;
    }
    
    
    
    /// <summary>
    /// Builds a DOTween sequence that waits delay seconds and then calls callback; the returned
    /// tween can stop it before it fires.
    /// </summary>
    public static Tween Invoke(this object o, TweenCallback callback, float delay)
    {
        return DOTween.Sequence().AppendInterval(delay).AppendCallback(callback).Play();
    }
}
