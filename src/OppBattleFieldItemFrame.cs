/*
 * Wraps the opponent slot. ItemData forwards to the child ItemFrame, while OppPlayed, Play and
 * Hide read or drive parameters on this object's Animator, whose states BattleField waits on.
 */
using SystemScripts.Items;
using UnityEngine;

public class OppBattleFieldItemFrame : MonoBehaviour {
    public ItemFrame ItemFrame;
    
    public IItemData ItemData {
        get { return ItemFrame.ItemData; }
        set { ItemFrame.ItemData = value; }
    }

    public bool OppPlayed {
        get { return GetComponent<Animator>().GetBool("OppPlayed"); }
        set { GetComponent<Animator>().SetBool("OppPlayed", value); }
    }

    public void Play()
    {
        GetComponent<Animator>().SetTrigger("Play");
    }

    public void Hide()
    {
        GetComponent<Animator>().SetTrigger("Hide");
    }
}
