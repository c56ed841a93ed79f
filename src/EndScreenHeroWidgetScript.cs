/*
 * Puts the player's own portrait into the end-screen widget at start.
 */
using UnityEngine;
using UnityEngine.UI;

public class EndScreenHeroWidgetScript : MonoBehaviour
{
    public Image Portrait;

    private void Start()
    {
        Portrait.sprite = Singleton<PortraitsService>.Instance.LoadOwnPortrait();
    }
}
