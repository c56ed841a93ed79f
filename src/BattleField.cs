/*
 * Runs the play area where the player drops a dragged item and where both sides' played items are
 * animated. ItemBeingDragged, called with the dragged frame, copies its item into the own slot and
 * turns the glow on or off depending on whether the frame's position lies inside this object's
 * rect. ItemDragEnd plays the item on a drop inside, raises ItemPlayed and reports analytics.
 * Animate is a coroutine that reveals the opponent's item, runs reload animations for both items
 * through AnimateReload, hides both frames and then records the last items played. Once Animate
 * sets OwnItem.PlayInProgress, both drag methods return false and change nothing.
 */
using System;
using System.Collections;
using JetBrains.Annotations;
using SystemScripts.Items;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// OnItemClicked forwards clicks to this required component, so it must sit on the same object.
/// </summary>
[RequireComponent(typeof(ItemClickable))]
public class BattleField : MonoBehaviour
{
    [SerializeField]
    public OwnBattleFieldItemFrame OwnItem;
    [SerializeField]
    public OppBattleFieldItemFrame OppItem;
    /// <summary>
    /// Gets the own item data at the end of Animate and is hidden through its Animator's Hide
    /// trigger.
    /// </summary>
    public ItemFrame OwnClone;
    public float ANIM_TIME = .3f;
    GameObject bottomCopy;
    /// <summary>
    /// Looked up in Start and may be null, so the reload sound plays only when one exists in the
    /// scene.
    /// </summary>
    BattleSceneExtraSounds extraSounds;

    public event Action<IItemData> ItemPlayed;

    /// <summary>
    /// Set only at the end of Animate, after the opponent frame reaches NotShown, so it stays null
    /// until the first Animate finishes.
    /// </summary>
    [CanBeNull] public IItemData OwnLastItemPlayed { get; private set; }
    [CanBeNull] public IItemData OppLastItemPlayed { get; private set; }

    void Start()
    {
        // Clicks on either slot go to the single ItemClickable event, and OnDestroy removes the
        // same two handlers.
        OwnItem.ItemFrame.GetComponent<DraggableItemFrame>().ItemClicked += OnItemClicked;
        OppItem.ItemFrame.GetComponent<DraggableItemFrame>().ItemClicked += OnItemClicked;
        extraSounds = FindObjectOfType<BattleSceneExtraSounds>();
    }

    void OnDestroy()
    {
        OwnItem.ItemFrame.GetComponent<DraggableItemFrame>().ItemClicked -= OnItemClicked;
        OppItem.ItemFrame.GetComponent<DraggableItemFrame>().ItemClicked -= OnItemClicked;
    }

    void OnItemClicked(IItemData itemData)
    {
        GetComponent<ItemClickable>().RaiseItemClicked(itemData);
    }

    /// <summary>
    /// Returns whether the dragged frame is over the field. It also shows the dragged item in the
    /// own slot, and the Active, ItemData and Glowing checks write a value only when it differs.
    /// </summary>
    public bool ItemBeingDragged(ItemFrame itemFrame)
    {
        if (OwnItem.PlayInProgress)
        {
            return false;
        }

        if (!OwnItem.Active)
        {
            OwnItem.Active = true;
        }

        if (OwnItem.ItemFrame.ItemData != itemFrame.ItemData)
        {
            OwnItem.ItemFrame.ItemData = itemFrame.ItemData;
        }

        var inBattleField = IsInBattleField(itemFrame.transform.position);
        if (inBattleField)
        {
            if (!OwnItem.Glowing)
            {
                OwnItem.Glowing = true;
            }
        }
        else
        {
            if (OwnItem.Glowing)
            {
                OwnItem.Glowing = false;
            }
        }

        return inBattleField;
    }

    /// <summary>
    /// A drop inside plays the item and returns true, with the slot left active. A drop outside
    /// deactivates the slot and clears the glow.
    /// </summary>
    public bool ItemDragEnd(ItemFrame itemFrame)
    {
        if (OwnItem.PlayInProgress)
        {
            return false;
        }

        var inBattleField = IsInBattleField(itemFrame.transform.position);
        if (inBattleField)
        {
            OwnItem.Play(itemFrame.ItemData);
            RaiseItemPlayed(itemFrame.ItemData);
            OwnItem.Glowing = false;
            Singleton<AnalyticsService>.Instance.ItemPlayed(itemFrame.ItemData);
            return true;
        }

        OwnItem.Active = false;
        OwnItem.Glowing = false;
        return false;
    }

    public void ConfirmItemPlayed()
    {
        OwnItem.Success = true;
    }

    public void CantPlayOwn()
    {
        OwnItem.Fail = true;
    }

    /// <summary>
    /// Takes the 2D world point with z = 0 into this transform's local space, because a
    /// RectTransform's rect is expressed in local coordinates. For example, a rect from (-100,-50)
    /// of size 200x100 contains the local point (30,10).
    /// </summary>
    private bool IsInBattleField(Vector2 point)
    {
        Vector3 localPoint = new Vector3(point.x, point.y);
        localPoint = transform.worldToLocalMatrix.MultiplyPoint(localPoint);
        var rectTransform = transform.ToRect();
        return rectTransform.rect.Contains(localPoint);
    }

    void RaiseItemPlayed(IItemData itemData)
    {
        // Invoking a delegate with no subscribers would throw, so the event is raised only when it
        // has handlers.
        if (ItemPlayed != null)
        {
            ItemPlayed(itemData);
        }
    }

    public void ShowOpponentHasPlayed()
    {
        OppItem.OppPlayed = true;
    }

    /// <summary>
    /// An item with bullets left uses one and skips the animation, and an item whose Bullets is 0
    /// never reloads. Otherwise, for an item with Bullets 3 and 0 left, the animator shows Empty,
    /// plays Reload, the service reloads the item, and the coroutine waits for Idle.
    /// </summary>
    IEnumerator AnimateReload(Animator reloadAnimator, IItemData itemData)
    {
        if (itemData == null)
        {
            yield break;
        }

        var currentBullets = Singleton<BulletsService>.Instance.GetBullets(itemData);
        if (currentBullets > 0)
        {
            Singleton<BulletsService>.Instance.UseItem(itemData);
            yield break;
        }
        if (itemData.Bullets == 0)
        {
            yield break;
        }
        
        reloadAnimator.SetBool("Empty", currentBullets == 0);
        // Waits one frame so the Animator takes Empty before the Reload trigger.
        yield return null;
        if (extraSounds != null)
        {
            extraSounds.PlaySound(extraSounds.Reload);
        }
        reloadAnimator.SetTrigger("Reload");
        reloadAnimator.SetBool("Empty", false);
        yield return null;
        Singleton<BulletsService>.Instance.ReloadItem(itemData);
        yield return StartCoroutine(reloadAnimator.WaitForState("Idle"));
    }

    public IEnumerator Animate(IItemData ownItemData, IItemData oppItemData)
    {
        // The own slot is activated a frame before PlayInProgress blocks further drags.
        OwnItem.Active = true;
        yield return null;
        OwnItem.PlayInProgress = true;
        OwnItem.ItemFrame.ItemData = ownItemData;

        OppItem.ItemData = oppItemData;

        // Triggers Show only if ShowOpponentHasPlayed has not already done so, then waits for that
        // state.
        if (!OppItem.OppPlayed)
        {
            OppItem.OppPlayed = true;
            yield return StartCoroutine(OppItem.GetComponent<Animator>().WaitForState("Show"));
        }

        OppItem.Play();
        OwnItem.Success = true;
        yield return StartCoroutine(OppItem.GetComponent<Animator>().WaitForState("Played"));
        var oppReloadAnimator = OppItem.transform.Find("Reload").GetComponent<Animator>();
        var bullets = Singleton<BulletsService>.Instance.GetBullets(oppItemData);
        // Marks the opponent's reload as empty before the own reload runs, so the empty state
        // shows while the reloads play one after the other.
        if (oppItemData != null && oppItemData.Bullets > 0 && bullets == 0)
        {
            oppReloadAnimator.SetBool("Empty", true);
        }
        yield return StartCoroutine(AnimateReload(OwnItem.transform.Find("Reload").GetComponent<Animator>(), ownItemData));
        yield return StartCoroutine(AnimateReload(oppReloadAnimator, oppItemData));

        OppItem.OppPlayed = false;
        OwnClone.ItemData = ownItemData;
        OwnClone.GetComponent<Animator>().SetTrigger("Hide");

        OwnItem.Active = false;
        OppItem.Hide();
        yield return StartCoroutine(OppItem.GetComponent<Animator>().WaitForState("NotShown"));
        // The last played items are stored only after the hide animation completes.
        OppLastItemPlayed = oppItemData;
        OwnLastItemPlayed = ownItemData;
    }
}
