/*
 * Checks that ItemData takes an item's type from the template id and reads its id, shielding and
 * status effect from the record. Item builds the template and record SFSObjects that the
 * constructor takes.
 */
using Sfs2X.Entities.Data;
using SystemScripts.Items;
using Xunit;

public class ItemDataTests
{
	static ItemData Item(int templateId, int shielding = 0)
	{
		var template = new SFSObject();
		template.PutInt("id", templateId);
		template.PutUtfString("name", "Name" + templateId);
		var record = new SFSObject();
		record.PutUtfString("_id", "item" + templateId);
		record.PutInt("shieldingPercent", shielding);
		return new ItemData(template, record);
	}

	[Fact]
	public void TypeComesFromTheTemplateIdRange()
	{
		Assert.Equal(ItemType.Weapon, Item(5).Type);
		Assert.Equal(ItemType.Shield, Item(150).Type);
		Assert.Equal(ItemType.Recharger, Item(250).Type);
		Assert.Equal(ItemType.Grenade, Item(300).Type);
		Assert.Equal("item150", Item(150, 25).ID);
		Assert.Equal(25, Item(150, 25).ShieldingPercent);
		// A weapon built here has no status effect, so StatusEffect is null.
		Assert.Null(Item(5).StatusEffect);
	}
}
