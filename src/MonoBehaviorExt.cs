using UnityEngine;
using System.Collections;

public static class MonoBehaviorExt {
	/// <summary>
	/// Waits until the animator state name is the parameter
	/// </summary>
	/// <returns>The for state.</returns>
	/// <param name="animator">Animator.</param>
	/// <param name="state">State.</param>
	public static IEnumerator WaitForState( this Animator animator, string state )
	{
		// Polls layer 0 once per frame and never ends if that state is never reached.
		while (true)
		{
			var stateInfo = animator.GetCurrentAnimatorStateInfo(0);
			if (stateInfo.IsName(state))
			{
				break;
			}
			yield return null;
		}
	}
}
