/*
 * A popup without buttons whose Show and Hide take optional callbacks, passed on to the base show
 * tween's completion and to the base Hide, and whose setters return this for chaining.
 */
using DG.Tweening;
using JetBrains.Annotations;

public class PopupWithProgress : PopupBase
{
	public PopupWithProgress SetTitle(string title)
	{
		base.SetTitle(title);
		return this;
	}

	public PopupWithProgress SetMessage(string msg)
	{
		base.SetMessage(msg);
		return this;
	}

	public PopupWithProgress Show([CanBeNull] TweenCallback onShown = null)
	{
		base.Show().OnComplete(() =>
		{
			if (onShown != null)
			{
				onShown();
			}
		});
		return this;
	}

	[UsedImplicitly]
	public void Hide([CanBeNull] TweenCallback onHid = null)
	{
		base.Hide(() =>
		{
			if (onHid != null)
			{
				onHid();
			}
		});
	}
}
