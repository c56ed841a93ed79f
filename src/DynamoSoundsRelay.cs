/*
 * Gives one parameterless method per DynamoSounds clip. Each forwards the clip to PlaySound, which
 * skips null clips, so an empty slot plays nothing.
 */
using UnityEngine;

public class DynamoSoundsRelay : MonoBehaviour {

	/// <summary>
	/// Must be set before any Play method is called; it is dereferenced without a null check.
	/// </summary>
	public DynamoSounds Sounds;
	
	public void PlayDynamoAppear()
	{
		Sounds.PlaySound(Sounds.DynamoAppear);
	}
	
	public void PlayDynamoRecharge()
	{
		Sounds.PlaySound(Sounds.DynamoRecharge);
	}
	
	public void PlayDynamoExplode()
	{
		Sounds.PlaySound(Sounds.DynamoExplode);
	}

	public void PlaySuperDynamoAppear()
	{
		Sounds.PlaySound(Sounds.SuperDynamoAppear);
	}

	public void PlaySuperDynamoRecharge()
	{
		Sounds.PlaySound(Sounds.SuperDynamoRecharge);
	}

	public void PlaySuperDynamoExplode()
	{
		Sounds.PlaySound(Sounds.SuperDynamoExplode);
	}

	/// <summary>
	/// Despite its name, this plays the DoubleDynamoAppear clip. Anything bound to this method name
	/// must use it exactly as spelled.
	/// </summary>
	public void PlayDynamoDynamoAppear()
	{
		Sounds.PlaySound(Sounds.DoubleDynamoAppear);
	}

	public void PlayDoubleDynamoRecharge()
	{
		Sounds.PlaySound(Sounds.DoubleDynamoRecharge);
	}

	public void PlayDoubleDynamoExplode()
	{
		Sounds.PlaySound(Sounds.DoubleDynamoExplode);
	}

	public void PlayJoltDynamoAppear()
	{
		Sounds.PlaySound(Sounds.JoltDynamoAppear);
	}

	public void PlayJoltDynamoRecharge()
	{
		Sounds.PlaySound(Sounds.JoltDynamoRecharge);
	}

	public void PlayJoltDynamoExplode()
	{
		Sounds.PlaySound(Sounds.JoltDynamoExplode);
	}
}
