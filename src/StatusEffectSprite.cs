/*
 * Shows one active status effect as an icon with a remaining-duration counter and counts it down
 * on each Tick. A pointer release raises Clicked. InitData must run first, since the name and data
 * accessors read the StatusEffect it stores.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using SystemScripts.Items;
using UnityEngine.EventSystems;

public class StatusEffectSprite : MonoBehaviour, IPointerUpHandler, IPointerDownHandler
{
    public Text DurationText;
    public Image Icon;

    public int Duration
    {
        get { return duration; }
        set
        {
            // Durations above 10 are stored and shown as 10.
            if (value > 10)
                value = 10;
            duration = value;
            DurationText.text = value.ToString();
        }
    }

    private int duration;
    private StatusEffect SEData;
    private bool justAdded;
    public event Action Clicked;

    public StatusEffect StatusEffectData
    {
        get
        {
            return SEData;
        }
    }

    public string SpriteEffectName
    {
        get
        {
            return SEData.Name;
        }
    }

    public void InitData(StatusEffect seData)
    {
        SEData = seData;
        Duration = SEData.Duration;
        Icon.sprite = ItemsService.Instance.LoadStatusEffectSprite(seData);
        justAdded = true;
    }

    public bool Tick()
    {
        // The first call after InitData never counts down. With duration 3, Tick returns true only
        // on the fourth call.
        if (justAdded)
        {
            justAdded = false;
            return false;
        }
        Duration--;
        return Duration == 0;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (Clicked != null)
            Clicked();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        //press
    }
}
