/*
 * A popup with OK and Cancel buttons that reports the choice through the callback given to Show.
 * Each button hides the popup and passes true for OK or false for Cancel; in Ok mode the Cancel
 * button is hidden and a click anywhere on the parent also counts as OK.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using JetBrains.Annotations;

public class PopupWithButtons : PopupBase
{
	public Button OKButton;
	public Button CancelButton;

	Action<bool> onResult;
	ButtonsMode mode;

	public ButtonsMode Mode
	{
		get { return mode; }
		private set
		{
			switch (value)
			{
				case ButtonsMode.Ok:
					CancelButton.gameObject.SetActive(false);
					break;
			}
			mode = value;
		}
	}

	void Start()
	{
		// The parent must carry a ClicableObject; its clicks are routed to TappedAnywhere and
		// unhooked again in OnDestroy.
		transform.parent.GetComponent<ClicableObject>().Clicked += TappedAnywhere;
		OKButton.onClick.AddListener(RaiseOkTapped);
		CancelButton.onClick.AddListener(RaiseCancelTapped);
	}

	void OnDestroy()
	{
		transform.parent.GetComponent<ClicableObject>().Clicked -= TappedAnywhere;
		OKButton.onClick.RemoveAllListeners();
		CancelButton.onClick.RemoveAllListeners();
	}

	public PopupWithButtons SetTitle(string title)
	{
		base.SetTitle(title);
		return this;
	}

	public PopupWithButtons SetMessage(string msg)
	{
		base.SetMessage(msg);
		return this;
	}

	public PopupWithButtons SetMode(ButtonsMode mode)
	{
		Mode = mode;
		return this;
	}

	public Tween Show([CanBeNull]Action<bool> onResult = null)
	{
		this.onResult = onResult;
		return base.Show();
	}

	void TappedAnywhere()
	{
		// Skips the tap while hiding is set, so the result is not reported twice.
		if (Mode == ButtonsMode.Ok && hiding == null)
		{
			Hide(CreateResultCallback(true));
		}
	}

	void RaiseOkTapped()
	{
		Hide(CreateResultCallback(true));
	}

	void RaiseCancelTapped()
	{
		Hide(CreateResultCallback(false));
	}

	TweenCallback CreateResultCallback(bool result)
	{
		// The callback reads onResult when it runs, so it reports to whatever Show last stored.
		return () =>
		{
			if (onResult != null)
			{
				onResult(result);
			}
		};
	}
}
