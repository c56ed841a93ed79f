/*
 * Empty PEPrefabScript subclass; the empty AddComponentMenu path keeps it out of the Add Component
 * menu.
 */
using UnityEngine;

namespace PrefabEvolution
{
    [AddComponentMenu("")]
    public class EvolvePrefab : PEPrefabScript { }
}
