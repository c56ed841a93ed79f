/*
 * Reward clip slots. Callers play them through the inherited PlaySound.
 */
using UnityEngine;



public class RewardsSounds : Sounds
{
	public AudioClip ItemAwarded;
	public AudioClip ScrapAwarded;
	public AudioClip BagAwarded;
	public AudioClip PortraitRewarded;
}
