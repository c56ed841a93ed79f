/*
 * Builds ItemData objects for a few fixed item ids without a server, from two SmartFox SFSObjects.
 * One is a template with the id, name, type name and picture key, and the other is a data object
 * with the item's numeric stats. CreateItemDataFromItemID is the only public entry. It calls both
 * private builders with the same id and passes the results to the ItemData constructor. Ids other
 * than 1, 5, 100, 200 and 300 still yield an ItemData, but its template holds only the id and its
 * data object is empty.
 */
using SystemScripts.Items;
using Sfs2X.Entities.Data;
using UnityEngine;

public class ItemDataFaker
{
    public ItemDataFaker()
    {

    }

    public static ItemData CreateItemDataFromItemID(int id)
    {
        return new ItemData(CreateItemTemplate(id), CreateItemData(id));
    }

    private static SFSObject CreateItemTemplate(int id)
    {
        SFSObject itemTemplate = SFSObject.NewInstance();
        //id
        itemTemplate.PutInt("id", id);
        // Each supported id writes the same three keys: name, nametype and picture. An unmatched
        // id falls through with none of them set.
        switch (id)
        {
            case 1:
                itemTemplate.PutUtfString("name", "Military Standard");
                itemTemplate.PutUtfString("nametype", "Knife");
                itemTemplate.PutUtfString("picture", "knife");
                break;
            case 5:
                itemTemplate.PutUtfString("name", "Fakd");
                itemTemplate.PutUtfString("nametype", "Sabotaging Rifle");
                itemTemplate.PutUtfString("picture", "sabotaging_rilfe");
                break;
            case 100:
                itemTemplate.PutUtfString("name", "Unknown Manufacturer");
                itemTemplate.PutUtfString("nametype", "Shield");
                itemTemplate.PutUtfString("picture", "rusty_shield");
                break;
            case 200:
                itemTemplate.PutUtfString("name", "Nicopol");
                itemTemplate.PutUtfString("nametype", "Battery");
                itemTemplate.PutUtfString("picture", "battery");
                break;
            case 300:
                itemTemplate.PutUtfString("name", "Green Socks");
                itemTemplate.PutUtfString("nametype", "Toxic Grenade");
                itemTemplate.PutUtfString("picture", "socks_grenade");
                break;
        }
        return itemTemplate;
    }

    private static ISFSObject CreateItemData(int id)
    {
        SFSObject data = SFSObject.NewInstance();

        // The keys differ per id. Id 1 has cost and damage, id 5 has damagePercentOppEnergy and
        // cost, id 100 has shieldingPercent, and id 200 has recharge and damage+ with no cost at
        // all.
        switch (id)
        {
            case 1: //knife
                data.PutInt("cost", 20); // $energyCost
                data.PutInt("damage", 10); // $damage

                break;
            case 5: //sabotaging rifle
                data.PutInt("damagePercentOppEnergy", 20);
                data.PutInt("cost", 25);

                break;
            case 100: // shield
                data.PutInt("shieldingPercent", 70);
                data.PutInt("cost", 10);

                break;
            case 200: // battery
                data.PutInt("recharge", 15);
                data.PutInt("damage+", 4);

                break;
            case 300: // poison
                // The grenade stores its effect as a nested object with name Poison, duration 3
                // and value 5, under the statusEffect key.
                ISFSObject statusEffect = CreateStatusEffect("Poison", 3, 5);
                data.PutInt("cost", 20);
                data.PutSFSObject("statusEffect", statusEffect);

                break;
        }

        return data;
    }

    private static ISFSObject CreateStatusEffect( string name, int duration, int value)
    {
        SFSObject buff = SFSObject.NewInstance();
        buff.PutUtfString("name", name);
        buff.PutInt("duration", duration);
        buff.PutInt("value", value);
        return buff;
    }
}
