/*
 * One tile on the pick screen: it loads its portrait and translated name at start and shows or
 * hides the highlight, selected and lock overlays when told to.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterSelector : MonoBehaviour
{
    public GameObject Highlight;
    public GameObject Select;
    public Character Character;
    public Image Portrait;
    public Text Name;
    public GameObject Locked;

    void Start()
    {
        Portrait.sprite = Singleton<PortraitsService>.Instance.LoadPortrait(Character);
        Name.text = Localization.Translate(Character.ToString());
    }

    public void SetHighlighted(bool isHighlighted)
    {
        Highlight.SetActive(isHighlighted);
    }

    public void SetSelected(bool isSelected)
    {
        Select.SetActive(isSelected);
    }

    public void SetLocked(bool isLocked)
    {
        Locked.SetActive(isLocked);
    }
}
