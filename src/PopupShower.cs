/*
 * Creates popups by loading a named prefab from Resources into the scene object called Canvas and
 * returning the popup component found on the prefab's child named Popup.
 */
using System;
using UnityEngine;
using JetBrains.Annotations;

public static class PopupShower
{
	public static PopupWithButtons CreatePopup()
	{
		GameObject canvas = FindCanvas();
		// The as cast yields null if the prefab's component is a different PopupBase type.
		return CreatePopupPrefab(canvas.transform, "PopupWithButtons") as PopupWithButtons;
	}

	public static PopupWithProgress CreateProgressPopup()
	{
		var canvas = FindCanvas();
		return CreatePopupPrefab(canvas.transform, "PopupWithProgress") as PopupWithProgress;
	}

	static GameObject FindCanvas()
	{
		var canvas = GameObject.Find("Canvas");
		if (canvas == null)
		{
			// Without a Canvas the popup cannot be placed, so callers get an exception instead of
			// null.
			throw new Exception("Canvas was not found! Cannot show popup!");
		}
		return canvas;
	}

	static PopupBase CreatePopupPrefab(Transform parent, string prefab)
	{
		var popupPb = Resources.Load(prefab);
		var popupGo = (GameObject)UnityEngine.Object.Instantiate(popupPb);
		popupGo.transform.SetParent(parent);
		var rectTransform = popupGo.transform.ToRect();
		rectTransform.localPosition = new Vector3(0, 0, 0);
		rectTransform.anchoredPosition = new Vector2(0, 0);
		// Zero offsets stretch the popup to fill its parent's anchored area.
		rectTransform.offsetMin = new Vector2(0, 0);
		rectTransform.offsetMax = new Vector2(0, 0);
		rectTransform.SetDefaultScale();
		return popupGo.transform.Find("Popup").GetComponent<PopupBase>();
	}
}
