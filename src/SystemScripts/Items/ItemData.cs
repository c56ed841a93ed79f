/*
 * Presents one owned item as read-only properties over two server objects. One is the template
 * shared per item id (name, picture, id), and the other is the item's own database record (stats,
 * version, status effect). Values are read from those objects on every access, except the status
 * effect, which is parsed once in the constructor. Optional stats report 0 or false when their key
 * is absent, while the others read their key directly. getStatusEffectText combines the status
 * effect or cleanse flag with a usage line chosen by item type.
 */
using UnityEngine;
using Sfs2X.Entities.Data;
using System;

namespace SystemScripts.Items
{
	public class ItemData : IItemData
	{
	
		private const string KEY_ISELITE = "isElite";
		private const string KEY_COST = "cost";
		private const string KEY_DAMAGE = "damage";
		private const string KEY_DAMAGE_PLUS = "damage+";
		private const string KEY_DAMAGE_PERCENT_PLUS = "damagePercent+";
		private const string KEY_DAMAGE_PERCENT_OPP_ENERGY = "damagePercentOppEnergy";
		private const string KEY_SHIELDING_PERCENT = "shieldingPercent";
		private const string KEY_RECHARGE = "recharge";
		private const string KEY_RETURNDAMAGE = "returnDamage";
		private const string KEY_CLEANSE = "cleanse";
		private const string KEY_RECHARGETIMES = "rechargeTimesDamageDefended";
		private const string KEY_COOLDOWN = "cooldown";
		private const string KEY_BULLETS = "bullets";
		private const string KEY_USES = "uses";
		private const string KEY_ENERGY_BURN = "burn";
		private const string KEY_ENERGY_VAMP = "energyVampPercent";
		private const string KEY_BLOODCOST = "bloodcost";

		/// <summary>
		/// Rich-text colours in hex RGBA, used by StatusEffect descriptions.
		/// </summary>
		public const string COLOR_DAMAGE = "#cc0421ff";
		public const string COLOR_SHIELD = "#c77603ff";
		public const string COLOR_ENERGY = "#2db8bdff";
		public const string COLOR_HIGHLIGHT = "#0c2843ff";


		private SFSObject template;
		private ISFSObject dbData;
		private StatusEffect statusEffect;

		public const int ITEM_ICON_WIDTH = 124;
		public const int ITEM_ICON_HEIGHT = 124;

		public ItemData (SFSObject template, ISFSObject dbData)
		{
			this.template = template;
			this.dbData = dbData;

			// Without a statusEffect object the effect stays null, and getStatusEffectText then
			// has nothing to describe unless Cleanse is set.
			ISFSObject statusEffectData = dbData.GetSFSObject ("statusEffect");
			StatusEffect se = null;
			if (statusEffectData != null)
				se = new StatusEffect (statusEffectData);
			
			statusEffect = se;
		}

		public void DebugDataKeys ()
		{	
			foreach (string key in dbData.GetKeys()) {
				Singleton<Logger>.Instance.Log (key);
			}
		}

		public int ItemId {
			get {
				return template.GetInt ("id");
			}
		}

		public string ID {
			get {
				return dbData.GetUtfString ("_id");
			}
		}

		public int Version {
			get {
				return dbData.GetInt ("version");
			}
		}

		public string Name {
			get {
				return template.GetUtfString ("name");
			}
		}

		public string NameType {
			get {
				return template.GetUtfString ("nametype");
			}
		}

		public long CreationDate {
			get {
				return dbData.GetLong ("creationDate");
			}
		}

		public string PictureName {
			get {
				return template.GetUtfString ("picture");
			}
		}

		public string IconName {
			// Uses the same key as PictureName; ItemsService loads the sprite from a separate icon
			// folder.
			get {
				return template.GetUtfString ("picture");
			}
		}

		public ItemType Type {
			get {
				// Type follows the template id range: below 100 is a weapon, 100 to 199 a shield,
				// 200 to 299 a recharger, and anything higher a grenade. For example, id 150 is a
				// shield.
				if (ItemId < 100)
					return ItemType.Weapon;
				if (ItemId < 200)
					return ItemType.Shield;
				if (ItemId < 300)
					return ItemType.Recharger;
				else
					return ItemType.Grenade;
			}
		}

		public bool IsElite {
			get {
				return dbData.GetBool (KEY_ISELITE);
			}
		}

		public int Cost {
			get {
				return dbData.GetInt (KEY_COST);
			}
		}

		public int Damage {
			get {
				return dbData.GetInt (KEY_DAMAGE);
			}
		}

		/// <summary>
		/// Reads the "damage+" key, while GreatVulnerability reads "damagePercent+".
		/// </summary>
		public int Vulnerability {
			get {
				return dbData.GetInt (KEY_DAMAGE_PLUS);
			}
		}

		public int ShieldingPercent {
			get {
				return dbData.GetInt (KEY_SHIELDING_PERCENT);
			}
		}

		public int GreatVulnerability {
			get {
				return dbData.GetInt (KEY_DAMAGE_PERCENT_PLUS);
			}
		}

		public int DamagePercentOppEnergy {
			get {
				return dbData.GetInt (KEY_DAMAGE_PERCENT_OPP_ENERGY);
			}
		}

		public int Recharge {
			get {
				return dbData.GetInt (KEY_RECHARGE);
			}
		}

		public int ReturnDamage {
			get {
				return dbData.GetInt (KEY_RETURNDAMAGE);
			}
		}

		public bool Cleanse {
			get {
				if(dbData.ContainsKey(KEY_CLEANSE))
					return dbData.GetBool (KEY_CLEANSE);
				return false;
			}
		}

		/// <summary>
		/// Backed by the rechargeTimesDamageDefended key.
		/// </summary>
		public int RechargeTimesOfDamageDealt {
			get {
				return dbData.GetInt (KEY_RECHARGETIMES);
			}
		}

		public int Bullets {
			get {
				if (dbData.ContainsKey (KEY_BULLETS))
					return dbData.GetInt (KEY_BULLETS);
				return 0;
			}
		}

		public int Uses {
			get {
				if (dbData.ContainsKey (KEY_USES))
					return dbData.GetInt (KEY_USES);
				return 0;
			}
		}

		public int EnergyBurn {
			get {
				if (dbData.ContainsKey (KEY_ENERGY_BURN))
					return dbData.GetInt (KEY_ENERGY_BURN);
				return 0;
			}
		}

		public int EnergyVamp {
			get {
				if (dbData.ContainsKey (KEY_ENERGY_VAMP))
					return dbData.GetInt (KEY_ENERGY_VAMP);
				return 0;
			}
		}

		public int BloodCost
		{
			get{
				if (dbData.ContainsKey (KEY_BLOODCOST))
					return dbData.GetInt (KEY_BLOODCOST);
				return 0;
			}
		}

		public StatusEffect StatusEffect {
			get {
				return statusEffect;
			}
		}


		public string getStatusEffectText ()
		{
			// An item with neither a status effect nor Cleanse gets an empty string.
			if (statusEffect == null && !Cleanse)
				return string.Empty;

			string usageText = string.Empty;

			// Grenades get no usage line.
			switch (Type) {
			case ItemType.Weapon:
				usageText = "\n(triggers if your attack is not blocked)";
				break;
			case ItemType.Shield:
				usageText = "\n(triggers when you successfully block an attack)";
				break;
			case ItemType.Recharger:
				usageText = "\n(triggers if not interrupted by an attack)";
				break;
			}

			// Cleanse takes precedence, so an item with both shows only the cleanse text.
			if (Cleanse)
				return "Remove all special effects" + usageText;
			else
				return statusEffect.GetDescriptionText () + usageText;

		}



		public int Cooldown
		{
			get{
				if (dbData.ContainsKey (KEY_COOLDOWN))
					return dbData.GetInt (KEY_COOLDOWN);
				
				return 0;
			}
		}
			

		public override string ToString ()
		{
			// The labels DamagePlus and DamagePrecentPlus print Vulnerability and
			// GreatVulnerability.
			return string.Format ("[ItemData: ItemId={0}, ID={1}, Version={2}, Name={3}, NameType={4}, CreationDate={5}, PictureName={6}, IconName={7}, Type={8}, Cost={9}, Damage={10}, DamagePlus={11}, ShieldingPercent={12}, DamagePrecentPlus={13}, DamagePercentOppEnergy={14}, Recharge={15}, ReturnDamage={16}, Cleanse={17}, RechargeTimesOfDamageDealth={18}, StatusEffect={19}, Cooldown={20} Bullets={21}]",
				ItemId, 
				ID, 
				Version,
				Name,
				NameType,
				CreationDate,
				PictureName,
				IconName,
				Type,
				Cost,
				Damage,
				Vulnerability,
				ShieldingPercent,
				GreatVulnerability, 
				DamagePercentOppEnergy, 
				Recharge,
				ReturnDamage,
				Cleanse,
				RechargeTimesOfDamageDealt,
				StatusEffect,
				Cooldown,
				Bullets
			);
		}
	}
}
