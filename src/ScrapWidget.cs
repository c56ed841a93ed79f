/*
 * Multi-digit scrap counter made of ScrapRollers, with index 0 as the ones digit. Setting Scrap
 * snaps the rollers to the value, and AnimateScrapChange rolls them by a change. While roller 0 is
 * animating, either change is queued and played 0.1 s after roller 0 raises AnimationEnd.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScrapWidget : MonoBehaviour {

	public ScrapRoller[] ScrapRollers;

	private Queue<int> scrapChanges;

	private int scrap;
	public int Scrap
	{
		get { return scrap; }
		set
		{
			if(ScrapRollers[0].IsAnimating)
			{
				// The value is stored at once, and the queued difference lets the digits catch up
				// later.
				var delta = value - scrap;
				scrapChanges.Enqueue(delta);
				scrap = value;
			}
			else
			{
				scrap = value;
				var nextNumber = value;
				int i = 0;
				// Example: 305 gives digits 5, 0, 3. Rollers above the number's digits show 0.
				while (true)
				{
					var currDigit = nextNumber % 10;
					ScrapRollers[i].CurrentDigit = currDigit;
					nextNumber -= currDigit;
					if (nextNumber == 0)
						break;
					nextNumber /= 10;
					i++;
				}
				// Starts at the roller above the highest one set.
				for (i++; i < ScrapRollers.Length; i++)
					ScrapRollers[i].CurrentDigit = 0;
			}
		}
	}

	void Awake()
	{
		scrapChanges = new Queue<int>();
		ScrapRollers[0].AnimationEnd += OnScrapRollerAnimationEnd;
	}

	public void AnimateScrapChange(int scrapDelta)
	{
		if (scrapDelta == 0)
			return;
		scrap += scrapDelta;
		AnimateChange(scrapDelta);
	}

	private void AnimateChange(int scrapDelta)
	{
		if(ScrapRollers[0].IsAnimating)
		{
			// Queue the animation till the previous animation ends
			scrapChanges.Enqueue(scrapDelta);
		}
		else
		{
			var sounds = FindObjectOfType<ScrapWidgetSounds>();
			if (sounds != null) {
				sounds.PlaySound (sounds.ScrapWidgetCount);
			}
			var overflow = 0;
			for(var i=0; i < ScrapRollers.Length; i++)
			{
				scrapDelta += overflow;

				var currentDigit = scrapDelta % 10;
				if (ScrapRollers[i].CurrentDigit + currentDigit > 9)
				{
					overflow = 1;
				}
				else if (ScrapRollers[i].CurrentDigit + currentDigit < 0)
				{
					overflow = -1;
				}
				else
				{
					overflow = 0;
				}
				// Each roller is given the whole remaining change for its place, so it turns that
				// many steps with wrap-around and stops on the right digit. Example: 19 plus 3
				// rolls the ones from 9 through 0 to 2 with carry 1, so the tens roller moves 1
				// step, giving 22.
				ScrapRollers[i].AnimateTo(scrapDelta);

				scrapDelta -= currentDigit;
				
				if (scrapDelta == 0 && overflow == 0)
					break;

				scrapDelta /= 10;
			}
		}
	}

	private void OnScrapRollerAnimationEnd()
	{
		if (scrapChanges.Count == 0)
			return;
		var scrapChange = scrapChanges.Dequeue();
		StartCoroutine(AnimateNextFrame(scrapChange));
	}

	private IEnumerator AnimateNextFrame(int scrapChange)
	{
		yield return new WaitForSeconds(0.1f);
		AnimateChange(scrapChange);
	}
}
