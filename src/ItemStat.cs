using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One stat row of the item detail card: a value and a description that the descriptions page shows.
/// </summary>
public class ItemStat : MonoBehaviour
{
    public Text Description;
    public Text Value;

    public void SetValue(int value, bool isPercent = false)
    {
        gameObject.SetActive(true);
        Value.text = isPercent ? value + "%" : value.ToString();
    }

    public void EnableDescription()
    {
        Description.gameObject.SetActive(true);
    }

    public void DisableDescription()
    {
        Description.gameObject.SetActive(false);
    }

    public void Disable()
    {
        gameObject.SetActive(false);
    }
}
