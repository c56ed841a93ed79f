/*
 * Holds a fixed table of bags keyed by slot count, from 3 to 8, with each key matching the bag's
 * Slots value. Names and texts pass through Localization.Translate when the static table is first
 * set up.
 */
using System.Collections.Generic;

public static class BagsInfo
{
    public static Dictionary<int, Bag> Bags = new Dictionary<int, Bag> {
        { 3, new Bag(Localization.Translate("Kashon"), 3, string.Empty, 0)},
        { 4, new Bag(Localization.Translate("Beginners Bag"), 4, Localization.Translate("Better than nothing"), 1000) },
        { 5, new Bag(Localization.Translate("Schoolbag"), 5, Localization.Translate("Welcome to class"), 5000) },
        { 6, new Bag(Localization.Translate("Bunny-hop Bag"), 6, Localization.Translate("No bunnies were harmed"), 30000) },
        { 7, new Bag(Localization.Translate("Uber Bag"), 7, Localization.Translate("It's UBER!!!"), 60000)},
        { 8, new Bag(Localization.Translate("Expert Bag"), 8, Localization.Translate("One happy Scavenger!"), 100000) },
    };
}

public class Bag
{
    public readonly string Name;
    public readonly int Slots;
    public readonly string FunnyText;
    public readonly int Price;

    public Bag(string name, int slots, string funnyText, int price)
    {
        Name = name;
        Slots = slots;
        FunnyText = funnyText;
        Price = price;
    }
}
