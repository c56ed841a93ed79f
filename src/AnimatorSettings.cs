/*
 * Every Delay seconds, picks a weighted random index from Probabilities and writes it plus one
 * into the Animator's integer parameter named by AnimationParameter. Start backdates the timer so
 * the first pick comes StartOffset times Delay seconds after start. Each later pick comes Delay
 * seconds after the frame that made the previous one.
 */
using UnityEngine;

public class AnimatorSettings : MonoBehaviour 
{
	public string AnimationParameter;
	public double[] Probabilities;
	public float Delay;
	public float StartOffset;

	public Animator Animator;

	static System.DateTime JanFirst1970 = new System.DateTime(1970, 1, 1);
	private long currentTime = 0;

	public static long getCurrentTime()
	{
		// Milliseconds since the Unix epoch in UTC, rounded to nearest by adding 0.5 before the
		// cast truncates.
		return (long) ((System.DateTime.Now.ToUniversalTime () - JanFirst1970).TotalMilliseconds + 0.5);
	}

	// Use this for initialization
	void Start () 
	{
		this.rand = new System.Random(System.DateTime.Now.Millisecond);
		// Example: Delay 4 and StartOffset 0.25 backdate by 3000 ms, so Update first fires 1 s
		// after Start.
		currentTime = getCurrentTime () - System.Convert.ToInt64 ( (1 - StartOffset) * Delay * 1000);
	}

	// Update is called once per frame
	void Update () 
	{
		if (getCurrentTime() >= currentTime + Delay * 1000) 
		{
			Animator.SetInteger (AnimationParameter, getRandomIndex (Probabilities) + 1);
			currentTime = getCurrentTime ();
		}
	}

	private System.Random rand;
	private int getRandomIndex(double[] probabilities)
	{
		if (rand == null) 
		{
			this.rand = new System.Random(System.DateTime.Now.Millisecond);
		}
		double probSum = 0;

		foreach (var prob in probabilities) {
			probSum += prob;
		}
		double randomProb = rand.NextDouble () * probSum;
		double currentProb = 0;
		for (int i = 0; i < probabilities.Length; i++) 
		{
			if (currentProb >= randomProb) {
				return i - 1;
			}
			currentProb += probabilities [i];
		}
		return probabilities.Length - 1;
	}
}
