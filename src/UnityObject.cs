using UnityEngine;

public static class UnityObject
{
	/// <summary>
	/// Clone the specified GameObject as a sibbling, 
	/// and resets the localscale to one.
	/// </summary>
	/// <returns>The clone.</returns>
	/// <param name="go">Go.</param>
	public static GameObject Clone( this GameObject go )
	{
		GameObject instance = GameObject.Instantiate( go, go.transform.position, go.transform.rotation ) as GameObject;
		// true keeps the world position. Scale is then forced to one, whatever the source's scale.
		instance.transform.SetParent( go.transform.parent, true );
		instance.transform.localScale = Vector3.one;
		return instance;
	}
}
