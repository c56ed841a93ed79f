/*
 * Disables multi-touch input and turns on DOTween safe mode in Awake.
 */
using UnityEngine;

public class Setup : MonoBehaviour
{
    void Awake()
    {
        Input.multiTouchEnabled = false;

        DG.Tweening.DOTween.useSafeMode = true;
    }
}
