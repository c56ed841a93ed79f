/*
 * Drives one slot of the player's in-battle build: it turns energy, bullet counts, cooldown and
 * status effects into overlay images, stat icons and DOTween animations. The owning widget calls
 * UpdateStats, ItemPlayed, Cooldown decrements and the status-effect methods. Bullet counts also
 * arrive through the BulletsService event subscribed in Start. The Disabled, NotEnoughEnergy and
 * Cooldown setters each end in CheckInteractivity, so the DraggableItemFrame on the same object is
 * interactable only while all three allow it. Cooldown, the consecutive-use count and the
 * highlight tween are kept on the frame rather than on ItemData.
 */
using DG.Tweening;
using SystemScripts.Items;
using UnityEngine;
using UnityEngine.UI;

public class BattleBuildItemFrame : MonoBehaviour {
    // Not enough energy, like blocked 
    public GameObject NotEnoughEnergyImage;
    
    // Grayed out and not enough energy, like blocked 
    public GameObject DisabledImage;

    // Grayed out and not able to activate, like cooldown
    public GameObject CooldownImage;
    
    // Counter that says how much time is left on original cooldown 
    public Text CooldownText;

    /// <summary>
    /// Driven by the "Empty" bool and the "Reload" trigger from UpdateStats and
    /// OnItemBulletsChanged.
    /// </summary>
    public Animator Reload;
    
    // Damage icons - used for status effect. Player may not have any Damage stat in item.
    public Stat Damage;
    // Recharge icons - used for status effect. Player may not have any Recharge stat in item.
    public Stat Recharge;
    // Bullets, used for status effect. Player may not have any Bullets stat in item.
    public Stat Bullets;


    public Stat Cost;

    public GameObject HighlightFrame;
    // Glow color when status effect is added, like for empower and overcharge
    public Color OverchargeColor;
    public Color EmpowerColor;
    public float RotateSpeed = 8f;
    /// <summary>
    /// Looping rotation of the highlight frame, kept so RemoveStatusEffect can pause it and a new
    /// highlight can kill it.
    /// </summary>
    private Tween highlightAnim;
    
    /// <summary>
    /// Reads 0 while the Cost icon is hidden, which makes such an item always affordable in
    /// UpdateStats; the setter writes to the icon even when it is hidden.
    /// </summary>
    public int ItemCost {
        get {
            if (Cost.gameObject.activeSelf) {
                return Cost.GetStat();
            } else {
                return 0;
            }
        }
        set {
            Cost.SetStat(value);
        }
    }

    void Start() {
        BulletsService.Instance.ItemBulletsChanged += OnItemBulletsChanged;
    }

    void OnDestroy() {
        if (highlightAnim != null) {
            highlightAnim.Pause();
        }
        // Paired with the subscription in Start so the service stops calling into a destroyed
        // frame.
        BulletsService.Instance.ItemBulletsChanged -= OnItemBulletsChanged;
    }
    
    // we have to save cooldown in this class since ItemData is shared across all matches
    private int cooldown = 0;
    /// <summary>
    /// Set by ItemPlayed right after the new cooldown is assigned, so the next assignment to
    /// Cooldown is swallowed once. With a cooldown of 3, the widget's first Tick after the play is
    /// ignored and the slot still shows 3.
    /// </summary>
    bool freshlyCooledDown = false;
    public IItemData ItemData {
        get {
            return GetComponent<ItemFrame>().ItemData;
        }
    }

    /// <summary>
    /// Counts plays of this item in a row; the widget passes every play to every active slot, so
    /// playing any other item resets it to 0.
    /// </summary>
    int consecutiveUsesOfItem;
    public bool Disabled {
        get {
            return DisabledImage.activeSelf;
        }
        set {
            DisabledImage.SetActive(value);
            CheckInteractivity();
        }
    }
    
    public bool NotEnoughEnergy {
        get {
            return NotEnoughEnergyImage.activeSelf;
        }
        set {
            NotEnoughEnergyImage.SetActive(value);
            CheckInteractivity();
        }
    }
    
    public int Cooldown 
    {
        get {
            return cooldown;
        }
        set {
            if (freshlyCooledDown) {
                freshlyCooledDown = false;
                return;
            }
            cooldown = value;
            CooldownImage.SetActive(cooldown > 0);
            CooldownText.text = cooldown.ToString();
            CheckInteractivity();
        }
    }

    public void UpdateStats(int ownEnergy, int oppEnergy) {
        int bullets = BulletsService.Instance.GetBullets(ItemData);
        Bullets.SetStat(bullets);

        if (ItemData.Bullets > 0) {
            Reload.SetBool("Empty", ItemData.Bullets > 0 && bullets == 0);
        }

        // Nothing in this method sets Disabled back to false, so an item with limited uses stays
        // disabled once its bullets reach 0.
        if (ItemData.Uses > 0 && bullets == 0) {
            // NOTE, Not ideal but acceptable way of disabling item 
            Disabled = true;
        }
        
        int cost = ItemCost;
        bool canAfford = cost <= ownEnergy || cost == 0;

        if (Bullets.gameObject.activeSelf && Bullets.GetStat() == 0) {
            // force item to be available. Server will then know to skip the item's action
            canAfford = true;
        }
        NotEnoughEnergy = !canAfford;

        // 30 percent with an opponent at 17 energy gives 5.1, which rounds to 5.
        if (ItemData.DamagePercentOppEnergy > 0) {
            float d = ((float)ItemData.DamagePercentOppEnergy / 100) * (float)oppEnergy;
            int damage = Mathf.RoundToInt(d);
            Damage.SetStat(damage);
        }
    }

    /// <summary>
    /// The boosted value is computed from the ItemData base stat, not the icon, so applying the
    /// same effect again does not compound. Empower only touches Weapon items and Overcharge only
    /// Recharger items; any other case leaves the icon null, so nothing is scaled or highlighted.
    /// For Disable, itemIndex is the slot position the widget passes in.
    /// </summary>
    public void AddStatusEffect(StatusEffect statusEffect, int itemIndex) {
        Stat iconToParameterize = null;
        int itemStatBeforeStatusEffectWasApplied = 0;
        Color glowColor = Color.white;

        switch (statusEffect.Name) {
            case "Empower": {
                if (ItemData.Type != ItemType.Weapon) {
                    break;
                }

                itemStatBeforeStatusEffectWasApplied = ItemData.Damage;
                iconToParameterize = Damage;
                glowColor = EmpowerColor;
                break;
            }
            case "Overcharge": {
                if (ItemData.Type != ItemType.Recharger) {
                    break;
                }
                
                itemStatBeforeStatusEffectWasApplied = ItemData.Recharge;
                iconToParameterize = Recharge;
                glowColor = OverchargeColor;
                break;
            }
            case "Disable": {
                int[] disabledItems = statusEffect.DisabledItems;
                for (int i = 0; i < disabledItems.Length; i++) {
                    int disabledItem = disabledItems[i];
                    if (disabledItem == itemIndex) {
                        Disabled = true;
                        break;
                    }
                }
                break;
            }
        }

        if (iconToParameterize) {
            IncreaseStats(iconToParameterize, itemStatBeforeStatusEffectWasApplied, statusEffect.Value);
            ScaleUpStat(iconToParameterize);
            ShowAnimatedHighLightFrame(glowColor);
        }
    }

    /// <summary>
    /// Restores the base stat from ItemData. Disable clears Disabled on whichever slot it is called
    /// for, regardless of which indexes the effect listed.
    /// </summary>
    public void RemoveStatusEffect(string statusEffectName) {
        Stat iconToParameterize = null;
        int itemStat = 0;
        
        switch (statusEffectName) {
            case "Empower": {
                iconToParameterize = Damage;
                itemStat = ItemData.Damage;
                break;
            }
            case "Overcharge": {
                iconToParameterize = Recharge;
                itemStat = ItemData.Recharge;
                break;
            }
            case "Disable": {
                Disabled = false;
                break;
            }
        }

        if (iconToParameterize) {
            iconToParameterize.SetStat(itemStat);
            ScaleDownStat(iconToParameterize);
            highlightAnim.Pause();
            HighlightFrame.SetActive(false);
        }
    }

    /// <summary>
    /// Only the first blocking state, checked in the order disabled, energy, cooldown, gets the
    /// focus animation.
    /// </summary>
    public void FocusAnimationOnDisabledState() {
        if (Disabled) {
            FocusAnim(DisabledImage);
        } else if (NotEnoughEnergy) {
            FocusAnim(NotEnoughEnergyImage);
        } else if (Cooldown > 0) {
            FocusAnim(CooldownImage);
        }
        
    }
    
    public void ItemPlayed(IItemData itemPlayed) {
        if (ItemData == itemPlayed) {
            Cooldown = ItemData.Cooldown;
            freshlyCooledDown = true;
            consecutiveUsesOfItem++;
        } else {
            consecutiveUsesOfItem = 0;
        }
        
        if (ItemData.ItemId == 14) { // 14 is flammable
            // With a cost of 20, two consecutive plays give 20 - 10 = 10. The fourth consecutive
            // play disables the item, and playing any other item re-enables it.
            ItemCost = ItemData.Cost - (5 * consecutiveUsesOfItem);
            Disabled = consecutiveUsesOfItem >= 4;
        }
    }
    
    private void CheckInteractivity() {
        // All three conditions must hold; dropping interactability here also cancels a drag in
        // progress.
        GetComponent<DraggableItemFrame>().IsInteractable = !Disabled && !NotEnoughEnergy && Cooldown == 0;
    }

    void IncreaseStats(Stat stat, int currentValue, int percent) {
        int incremented = currentValue.IncreaseWithPercent(percent);
        stat.SetStat(incremented);
    }
    void ScaleUpStat(Stat stat) {
        // Grows to 2, holds for one second, then settles at 1.5. It stays enlarged until
        // ScaleDownStat returns it to 1.
        Sequence sequence = DOTween.Sequence();
        sequence.Append(stat.transform.DOScale(2, 0.2f));
        sequence.AppendInterval(1);
        sequence.Append(stat.transform.DOScale(1.5f, 0.2f));
        sequence.Play();
    }
    
    private void ShowAnimatedHighLightFrame(Color glowColor) {
        HighlightFrame.SetActive(true);
        Transform texturedFrame = HighlightFrame.transform.GetChild(0);
        Image image = texturedFrame.GetComponent<Image>();
        image.color = glowColor;
        
        // LocalAxisAdd makes a full 360-degree turn actually rotate. The loop runs until the tween
        // is paused, or killed when the highlight is shown again.
        if (highlightAnim != null) {
            // Killing the previous loop keeps two rotations from stacking when a highlight is
            // shown again.
            highlightAnim.Kill();
        }
        highlightAnim = texturedFrame.transform
            .DORotate(new Vector3(0,0, 360), RotateSpeed, RotateMode.LocalAxisAdd)
            .SetEase(Ease.Linear)
            .SetLoops(-1);
    }

    void ScaleDownStat(Stat stat) {
        stat.transform.DOScale(1,0.4f);
    }
    
    Sequence previousFocusAnim = null;
    void FocusAnim(GameObject parent) {
        if (previousFocusAnim != null) {
            // Kill(true) completes the previous sequence first, so the icon is not left mid-scale
            // or tilted when the new shake starts.
            previousFocusAnim.Kill(true);
            previousFocusAnim = null;
        }
        
        Transform icon = parent.transform.GetChild(0);
        Sequence sequence = DOTween.Sequence();
        sequence.Append(icon.transform.DOScale(2, 0.4f));
        sequence.Append(icon.transform.DOShakeRotation(1, 90, 10, 90, true));
        sequence.Append(icon.transform.DOScale(1, 0.4f));
        sequence.Play();
        
        previousFocusAnim = sequence;
    }
    
    private void OnItemBulletsChanged(IItemData item, int bullets) {
        if (this == null) {
            // this can be called _after_ the frame has been removed
            // guing it's stil subscribed through a strongly typed event handler
            return;
        }
        if (ItemData != item) {
            return;
        }
        
        int previousBullets = Bullets.GetStat();
        Bullets.SetStat(bullets);
        // The reload animation plays only on the change from empty to loaded, not on every bullet
        // update.
        if (previousBullets == 0 && bullets > 0) {
            Reload.SetTrigger("Reload");
            Reload.SetBool("Empty", false);
        }
    }
}
