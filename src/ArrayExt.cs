/*
 * Returns a copy of an array with the element at one index removed, shifting later elements down
 * by one.
 */
using UnityEngine;



public static class ArrayExt
{
	public static T[] WithoutIndex<T>(this T[] array, int index)
	{
		T[] newArray = new T[array.Length - 1];
		int x = 0, y = 0;
		for (; x < array.Length; x++)
		{
			if (x == index)
			{
				continue;
			}
			newArray[y] = array[x];
			y++;
		}
		
		return newArray;
	}
}
