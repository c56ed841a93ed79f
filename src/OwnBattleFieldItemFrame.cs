/*
 * Exposes boolean parameters of this object's Animator as properties, so callers drive the frame's
 * visuals through them. Play assigns item data and sets PlayInProgress; Update then resets the
 * flags and item once layer 0 reaches "NotActive". The animator is fetched in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class OwnBattleFieldItemFrame : MonoBehaviour
{
  public ItemFrame ItemFrame;
  public Image Glow;

  private Animator animator;

  private void Start()
  {
    animator = GetComponent<Animator>();
  }

  private void Update()
  {
    // Requiring PlayInProgress makes this reset run once per play, not on every frame spent in
    // NotActive.
    if (animator.GetCurrentAnimatorStateInfo(0).IsName("NotActive") && PlayInProgress)
    {
      PlayInProgress = false;
      Success = false;
      Fail = false;
      ItemFrame.ItemData = null;
    }
  }

  public bool Active
  {
    get
    {
      return animator.GetBool("Active");
    }

    set
    {
      animator.SetBool("Active", value);
    }
  }

  public bool Glowing
  {
    get
    {
      return animator.GetBool("Glow");
    }

    set
    {
      animator.SetBool("Glow", value);
    }
  }

  public bool PlayInProgress
  {
    get
    {
      return animator.GetBool("PlayInProgress");
    }

    set
    {
      animator.SetBool("PlayInProgress", value);
    }
  }

  public bool Success
  {
    get
    {
      return animator.GetBool("Success");
    }

    set
    {
      animator.SetBool("Success", value);
    }
  }

  public bool Fail
  {
    get
    {
      return animator.GetBool("Fail");
    }

    set
    {
      animator.SetBool("Fail", value);
      // Only true clears Active; setting false leaves Active as it was.
      if (value)
      {
        Active = false;
      }
    }
  }

  public void Play(SystemScripts.Items.IItemData itemData)
  {
    PlayInProgress = true;

    ItemFrame.ItemData = itemData;

    // "Empty" is true only for items with nonzero Bullets whose service count is zero, so Bullets
    // 0 always gives false.
    transform.Find("Reload").GetComponent<Animator>().SetBool("Empty", itemData.Bullets != 0 && Singleton<BulletsService>.Instance.GetBullets(itemData) == 0);
  }
}
