using UnityEngine;
using cn.sharesdk.unity3d;

namespace cn.sharesdk.unity3d.sdkporter
{
	/// <summary>
	/// Empty component with no behaviour.
	/// </summary>
	public class ManagePlatforms : MonoBehaviour {

		// Use this for initialization
		void Start () {
		
		}
	}
}
