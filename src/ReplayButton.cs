/*
 * The outer glow's active state is the toggle value, and each set raises Toggled. Disable greys
 * the button, blocks taps and forces the toggle off.
 */
using UnityEngine;

public class ReplayButton : MonoBehaviour {

	public GameObject NotActive;
	public GameObject InsideGlow;
	public GameObject OutsideGlow;

	public event System.Action<bool> Toggled;
	public bool Toggle
	{
		get { return OutsideGlow.activeSelf; }
		set
		{
			OutsideGlow.SetActive(value);
			if(Toggled != null)
				Toggled(value);
		}
	}

	public bool Disable
	{
		get { return NotActive.activeSelf; }
		set
		{
			NotActive.SetActive(value);
			InsideGlow.SetActive(!value);
			Toggle = false;
		}
	}

	public void Tapped()
	{
		if(Disable)
			return;
		Toggle = !Toggle;
	}
}
