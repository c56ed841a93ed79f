// Stand-in for the Prefab Evolution editor plugin's runtime base class (not the real plugin):
// an empty component, since nothing in the game calls into it.
using UnityEngine;

namespace PrefabEvolution
{
	public class PEPrefabScript : MonoBehaviour
	{
	}
}
