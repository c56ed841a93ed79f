/*
 * Inventory action clips. Callers play them through the inherited PlaySound.
 */
using UnityEngine;

public class InventorySounds : Sounds
{
	public AudioClip Equip;
	public AudioClip Recycle;
	public AudioClip Compare;
}
