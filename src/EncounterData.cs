/*
 * Holds one encounter's stats, portrait, reward item and scrap, read from an SFS object. It also
 * keeps three optional taunt lists, from which a random line is picked on request.
 */
using System;
using Sfs2X.Entities.Data;
using SystemScripts.Items;

public class EncounterData
{
    private ISFSArray tauntsBefore;
    private ISFSArray tauntsNext;
    private ISFSArray tauntsDefeated;

    /// <summary>
    /// Seeded from the current millisecond, so the seed falls between 0 and 999.
    /// </summary>
    private System.Random rand = new System.Random(DateTime.Now.Millisecond);

    public ItemData item;
    public int scrap;
    public string portrait;
    public string name;
    public int health;
    public int energy;
    public string behavior;

    public EncounterData(ISFSObject data, ItemData item, int scrap)
    {
        this.item = item;
        this.scrap = scrap;
        name = data.GetUtfString("name");
        portrait = data.GetUtfString("portrait");
        // The server keys HP and MP feed health and energy.
        health = data.GetInt("HP");
        energy = data.GetInt("MP");
        behavior = data.GetUtfString("behavior");
        // The taunts object itself is read without a check, but each of its three lists is
        // optional and stays null when absent.
        var taunts = data.GetSFSObject("taunts");
        if (taunts.ContainsKey("before")) {
            tauntsBefore = taunts.GetSFSArray("before");
        }
        if (taunts.ContainsKey("next")) {
            tauntsNext = taunts.GetSFSArray("next");
        }
        if (taunts.ContainsKey("defeated")) {
            tauntsDefeated = taunts.GetSFSArray("defeated");
        }
    }

    public string GetRandomTauntBefore()
    {
        return GetRandomTaunt(tauntsBefore);
    }

    public string GetRandomTauntNext() {
        return GetRandomTaunt(tauntsNext);
    }

    public string GetRandomTauntDefeated() {
        return GetRandomTaunt(tauntsDefeated);
    }

    private string GetRandomTaunt(ISFSArray taunts) {
        // A missing or empty list returns null.
        if (taunts != null && taunts.Size() > 0) {
            // An element that isn't stored as a string comes back null from the as cast.
            return taunts.GetElementAt(rand.Next(taunts.Size())) as string;
        }
        return null;
    }
}
