/*
 * Holds dynamo clips in four kinds, each with appear, recharge and explode slots.
 * DynamoSoundsRelay plays them as one-shots through the Sounds base class.
 */
using UnityEngine;

public class DynamoSounds : Sounds
{
	public AudioClip DynamoAppear;
	public AudioClip DynamoRecharge;
	public AudioClip DynamoExplode;
	public AudioClip SuperDynamoAppear;
	public AudioClip SuperDynamoRecharge;
	public AudioClip SuperDynamoExplode;
	public AudioClip DoubleDynamoAppear;
	public AudioClip DoubleDynamoRecharge;
	public AudioClip DoubleDynamoExplode;
	public AudioClip JoltDynamoAppear;
	public AudioClip JoltDynamoRecharge;
	public AudioClip JoltDynamoExplode;
}
