/*
 * Animates one digit wheel of a counter. Awake builds ten digit objects, 0 to 9, from the prefab,
 * and at rest only the current digit is shown, centred. AnimateTo steps the digit delta times with
 * wrap-around, each step tweening the old digit out and the next one in. Each step takes
 * TimeForChange divided by the absolute delta, and each finished incoming tween runs the next
 * Tick. Steps that fall behind under lag are applied without animation, and AnimationEnd fires
 * once delta reaches zero.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ScrapRoller : MonoBehaviour {

	public GameObject ScrapDigitPrefab;
	public float TimeForChange = 2f;

	private GameObject[] scrapDigits = new GameObject[10];
	/// <summary>
	/// Read from the first child in Awake, which is then destroyed.
	/// </summary>
	private float SCRAP_DIGIT_HEIGHT;
	private float MARGIN = 2f;

	private int animateDelta;
	private float timePerDigit;

	private bool isAnimating;
	public bool IsAnimating
	{
		get { return isAnimating; }
		private set { isAnimating = value; }
	}
	public event System.Action AnimationEnd;

	private List<Tween> currentRunningTweens = new List<Tween>();

	private int currentDigit;
	public int CurrentDigit
	{
		get { return currentDigit; }
		set
		{
			currentDigit = value;
			// While inactive the digit is only stored; Start applies it.
			if (!this.isActiveAndEnabled)
				return;
			foreach (var scrapDigit in scrapDigits)
				scrapDigit.SetActive(false);
			scrapDigits[value].SetActive(true);
			scrapDigits[value].transform.ToRect().anchoredPosition = PosFromScrapDigitPosition(Position.Center);
		}
	}

	private void Awake()
	{
		var scrapDigitTemplate = transform.GetChild(0);
		SCRAP_DIGIT_HEIGHT = scrapDigitTemplate.ToRect().rect.height;
		Destroy(scrapDigitTemplate.gameObject);

		for (int i=0; i<10; i++)
		{
			var scrapDigit = Instantiate(ScrapDigitPrefab);
			scrapDigit.transform.SetParent(transform);
			scrapDigit.transform.localScale = Vector3.one;
			scrapDigit.SetActive(false);
			scrapDigit.GetComponent<ScrapDigit>().Digit = i;
			scrapDigits[i] = scrapDigit;
		}
	}

	private void Start()
	{
		CurrentDigit = currentDigit;
	}

	private void OnDestroy()
	{
		foreach(var tween in currentRunningTweens)
		{
			tween.Kill();
		}
	}

	public void AnimateTo(int delta)
	{
		animateDelta = delta;
		// Example: TimeForChange 2 and delta 5 give 0.4 s per step. A zero delta gives an infinite
		// step time, but Tick ends at once because animateDelta is zero.
		timePerDigit = TimeForChange / Mathf.Abs(delta);
		StartAnimation();
	}

	private void StartAnimation()
	{
		IsAnimating = true;
		timeBehind = 0f;
		lastTickTime = Time.time;
		Tick();
	}

	private float timeBehind;
	private float lastTickTime;

	private void Tick()
	{
		AccountForLostTime();

		// Re-setting CurrentDigit snaps the final digit to the centre and hides the others.
		if (animateDelta == 0)
		{
			CurrentDigit = currentDigit;
			RaiseAnimationEnd();
			return;
		}

		var oldDigit = scrapDigits[currentDigit];
		// Counting up moves digits downward: the old one leaves to Down and the next enters from
		// Up. Counting down mirrors this.
		if(animateDelta > 0)
		{
			AnimateFromTo(oldDigit, Position.Center, Position.Down);
			var nextDigit = NextDigit(true);
			var newDigit = scrapDigits[nextDigit];
			AnimateFromTo(newDigit, Position.Up, Position.Center, onCompleted: Tick);
			currentDigit = nextDigit;
			animateDelta--;
		}
		else
		{
			AnimateFromTo(oldDigit, Position.Center, Position.Up);
			var nextDigit = NextDigit(false);
			var newDigit = scrapDigits[nextDigit];
			AnimateFromTo(newDigit, Position.Down, Position.Center, onCompleted: Tick);
			currentDigit = nextDigit;
			animateDelta++;
		}
	}

	private void AccountForLostTime()
	{
		// timeBehind adds how much longer than one step each Tick took, and the first Tick sees no
		// elapsed time and leaves -timePerDigit. Example: with 0.1 s steps, a Tick 0.45 s after
		// the previous one gives 0.25, so two steps are skipped, leaving 0.05.
		timeBehind += (Time.time - lastTickTime) - timePerDigit;
		lastTickTime = Time.time;

		while (timePerDigit < timeBehind && animateDelta != 0)
		{
			if(animateDelta > 0)
			{
				animateDelta--;
				currentDigit = NextDigit(true);
			}
			else
			{
				animateDelta++;
				currentDigit = NextDigit(false);
			}
			timeBehind -= timePerDigit;
		}
	}

	private int NextDigit(bool positive)
	{
		var digit = currentDigit + (positive ? 1 : -1);
		if(scrapDigits.Length == digit)
			digit = 0;

		if(digit < 0)
			digit = 9;

		return digit;
	}

	private void AnimateFromTo(GameObject scrapDigit, Position from, Position to, System.Action onCompleted = null)
	{
		scrapDigit.SetActive(true);
		var rect = scrapDigit.transform.ToRect();
		rect.anchoredPosition = PosFromScrapDigitPosition(from);
		var tween = scrapDigit.transform.ToRect().DOAnchorPos(PosFromScrapDigitPosition(to), timePerDigit);
		tween.SetEase(Ease.Linear);
		// Each digit is hidden when its tween ends. The next Tick shows the centred digit again as
		// it animates out, or the final CurrentDigit set shows it.
		tween.OnComplete(() => 
		{
			currentRunningTweens.Remove(tween);
			scrapDigit.SetActive(false);
			if(onCompleted != null)
				onCompleted();
		});
		currentRunningTweens.Add(tween);
	}

	private enum Position {Up, Center, Down}
	private Vector2 PosFromScrapDigitPosition(Position sdp)
	{
		var pos = Vector2.zero;
		pos.x = 0;

		switch (sdp)
		{
			case Position.Up:
				pos.y = SCRAP_DIGIT_HEIGHT + MARGIN;
				break;
			case Position.Center:
				pos.y = 0;
				break;
			case Position.Down:
				pos.y = -SCRAP_DIGIT_HEIGHT - MARGIN;
				break;
		}
		return pos;
	}

	private void RaiseAnimationEnd()
	{
		IsAnimating = false;
		if (AnimationEnd != null)
		{
			AnimationEnd();
		}
	}
}
