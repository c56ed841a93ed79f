/*
 * Read-only view of an item: its identity and naming, image names, kind, combat numbers such as
 * damage, cooldown, bullets and uses, and a status effect with its display text. ItemType names
 * the four kinds an item can be.
 */
namespace SystemScripts.Items {
	public interface IItemData {
		int ItemId { get; }
		string ID { get; }
		int Version { get; }
		string Name { get; }
		string NameType { get; }
		long CreationDate { get; }
		string PictureName { get; }
		string IconName { get; }
		ItemType Type { get; }
		bool IsElite { get; }
		int Cost { get; }
		int Damage { get; }
		int Vulnerability { get; }
		int ShieldingPercent { get; }
		int GreatVulnerability { get; }
		int DamagePercentOppEnergy { get; }
		int Recharge { get; }
		int ReturnDamage { get; }
		bool Cleanse { get; }
		int RechargeTimesOfDamageDealt { get; }
		int Cooldown { get; }
		int Bullets { get; }
		int Uses { get; }
		int EnergyBurn { get; }
		int EnergyVamp { get; }
		int BloodCost { get; }
		StatusEffect StatusEffect { get; }
		string getStatusEffectText();
	}

	/// <summary>
	/// Four item kinds; Weapon is zero and so is the default value.
	/// </summary>
	public enum ItemType {
		Weapon,
		Shield,
		Recharger,
		Grenade
	};
}
