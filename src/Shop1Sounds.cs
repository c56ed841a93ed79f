/*
 * Shop chest clip slots. Callers play them through PlaySound.
 */
using UnityEngine;

public class Shop1Sounds : Sounds {

	public AudioClip BuyChest;
	public AudioClip BuyChestButNoBuy;
	public AudioClip OpenChest;
}
