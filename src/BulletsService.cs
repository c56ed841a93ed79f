/*
 * Tracks remaining shots for each item in players' builds in one shared dictionary, and tells
 * listeners whenever a count changes. SetBuild registers items, ReloadItem and UseItem change
 * their counts and raise ItemBulletsChanged, and GetBullets reads a count. CleanUp empties the
 * table so builds can be registered again.
 */
using System;
using System.Collections.Generic;
using SystemScripts.Items;

public class BulletsService : Singleton<BulletsService>
{
    private Dictionary<IItemData, int> uses = new Dictionary<IItemData, int>();

    public event Action<IItemData, int> ItemBulletsChanged;

    public void CleanUp()
    {
        uses.Clear();
    }

    public void SetBuild(string playerName, IItemData[] build)
    {
        Logger.Instance.Log(LogTag.Bullets, $"{playerName} added build");
        foreach (var item in build)
        {
            // Bullet items start at 0 until ReloadItem fills them to Bullets, while use-limited
            // items start full (Uses 3 gives 3). Items with neither are not tracked. Add throws if
            // the same item is registered twice without a CleanUp in between.
            if (item.Bullets > 0)
                uses.Add(item, 0);
            else if (item.Uses > 0)
                uses.Add(item, item.Uses);
        }
    }

    public void ReloadItem(IItemData item)
    {
        foreach (var el in uses)
        {
            // On an interface type, == compares references.
            if (el.Key == item)
            {
                uses[el.Key] = item.Bullets;
                RaiseBulletsChanged(item, item.Bullets);
                break;
            }
        }
    }

    public void UseItem(IItemData item)
    {
        foreach (var el in uses)
        {
            if (el.Key == item)
            {
                // For example, 3 becomes 2. No lower bound is applied.
                var newBullets = el.Value - 1;
                uses[el.Key] = newBullets;
                RaiseBulletsChanged(item, newBullets);
                break;
            }
        }
    }

    public int GetBullets(IItemData item)
    {
        foreach (var el in uses)
            if (el.Key == item)
                return el.Value;

        // An untracked item reads as 0, the same as an emptied one.
        return 0;
    }

    private void RaiseBulletsChanged(IItemData item, int bullets)
    {
        if (ItemBulletsChanged != null)
            ItemBulletsChanged(item, bullets);
    }

}
