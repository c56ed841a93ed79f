/*
 * Holds one timed effect parsed from a server object and turns it into localized rich text for
 * item descriptions. The constructor reads duration, value and name, and reads disabled item ids
 * only for a Disable effect that carries the array. GetDescriptionText picks a sentence by name
 * and colours numbers with ItemData's colours. It then always appends the turn count.
 */
using UnityEngine;
using System;
using Sfs2X.Entities.Data;

namespace SystemScripts.Items
{
	public class StatusEffect
	{
		public const string EMPOWER = "Empower";
		public const string POISON = "Poison";
		public const string DISABLE = "Disable";
		public const string ENERGYLEAK = "EnergyLeak";
		public const string OVERCHARGE = "Overcharge";
		public const string PROTECTION = "Protection";

		// 效果持续时间
		protected int duration;
		// 效果名称
		protected string name;
		// 数值
		protected int value;
		// 被禁用的卡牌
		protected int[] disabledItems;

		public StatusEffect (ISFSObject data)
		{
			duration = data.GetInt ("duration");
			value = data.GetInt ("value");
			name = data.GetUtfString ("name");
			// For any other effect, or a Disable without the array, DisabledItems stays null.
			if (name.Equals (DISABLE)) {
				ISFSArray arr = data.GetSFSArray ("disabledItems");
				if (arr != null) {
					disabledItems = new int[arr.Size ()];
					for (int j = 0; j < arr.Size (); j++)
						disabledItems [j] = arr.GetInt (j);
				}
			}
		}

		public int Duration {
			get {
				return duration;
			}
		}

		public string Name {
			get {
				return name;
			}
		}

		public int Value {
			get {
				return value;
			}
		}

		public int[] DisabledItems {
			get {
				return disabledItems;
			}
		}

		public string GetDescriptionText (int overwriteDuration = -1, string overrideHighLight = null)
		{
			string desc = string.Empty;
			string highlight = overrideHighLight != null ? overrideHighLight : ItemData.COLOR_HIGHLIGHT;
			switch (name) {
			case POISON:
				desc += Localization.Translate ("Lose ") + "<color=" + ItemData.COLOR_DAMAGE + ">" + Value + Localization.Translate (" health per turn") + "</color>";
				break;
			case EMPOWER:
				desc += Localization.Translate ("Weapons will deal ") + "<color=" + ItemData.COLOR_DAMAGE + ">+" + Value + "%" + Localization.Translate (" more damage") + "</color>";
				break;
			case ENERGYLEAK:
				desc += Localization.Translate ("Lose ") + "<color=" + ItemData.COLOR_ENERGY + ">" + Value + Localization.Translate (" energy per turn") + "</color>";
				break;
			case DISABLE:
				// Disable always shows 2 items, whatever Value holds.
				desc += Localization.Translate ("Randomly disable ") + "<color=" + highlight + ">2</color>" + Localization.Translate (" items");
				break;
			case OVERCHARGE:
				desc += Localization.Translate ("Recharges will generate ") + "<color=" + ItemData.COLOR_ENERGY + ">+" + Value + "%" + Localization.Translate (" more energy") + "</color>";
				break;
			case PROTECTION:
				desc += Localization.Translate ("Protective bubble will block ") + "<color=" + ItemData.COLOR_SHIELD + ">" + Value + "%</color>" + Localization.Translate (" of all incoming damage");
				break;
			}

			// A positive overwriteDuration replaces the stored duration. For example, Poison with
			// Value 3 and Duration 2 reads "Lose 3 health per turn for the next 2 turns" once the
			// colour tags are removed. An unknown name yields only this turn clause.
			int turns = overwriteDuration > 0 ? overwriteDuration : Duration;
			desc += Localization.Translate (" for the next ") + "<color=" + highlight + ">" + turns + Localization.Translate (" turns") + "</color>";

			if (name == PROTECTION)
				desc += Localization.Translate (". Stacks with shield");

			return desc;
		}
	}
}
