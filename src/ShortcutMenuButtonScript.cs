/*
 * Swaps which of two images is shown on each call, and does nothing when no Off image is assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShortcutMenuButtonScript : MonoBehaviour
{
	public Image On;
	public Image Off;

	public void Toggle()
	{
		if (Off == null)
		{
			return;
		}

		if (On.IsActive())
		{
			On.gameObject.SetActive(false);
			Off.gameObject.SetActive(true);
		}
		else
		{
			Off.gameObject.SetActive(false);
			On.gameObject.SetActive(true);
		}
	}
}
