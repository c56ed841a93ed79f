// The start's scene builder: NewInventoryScene, the inventory and build.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
	public static partial class Scenes
	{
		/// <summary>
		/// NewInventory with a scroll view a category, the category buttons (named as CategoryScript maps
		/// them), "EquippedItems" with "EquippedItemsCount" and "Slots" (eight ItemFrame buttons), the tips,
		/// the reward queue and bag dialog that SlotScript uses, and the save button.
		/// </summary>
		static void BuildInventoryScene()
		{
			Go("InventorySounds").AddComponent<InventorySounds>();
			var inventory = Share(Add<NewInventory>(canvas, "NewInventory"));
			inventory.ItemPrefab = Prefab("InventoryItem");
			// scroll is both a local and NewInventory's ItemsScrollRect, and View below parents
			// every category list under it.
			var scroll = inventory.ItemsScrollRect = Add<ScrollRect>(inventory.transform, "ItemsScrollRect");
			// The cast throws InvalidCastException unless the new object's transform is a
			// RectTransform, which it must be to serve as ScrollRect.content.
			RectTransform View(string name, bool active) => (RectTransform)Go(name, scroll.transform, active).transform;
			// Weapons is the only view passed true and the one made the scroll rect's content, so
			// the inventory opens on weapons; the other four views, and the four other ...Selected
			// objects below, are passed false, which keeps weapons the single starting category.
			inventory.WeaponsScrollView = scroll.content = View("WeaponsScrollView", true);
			inventory.ShieldsScrollView = View("ShieldsScrollView", false);
			inventory.GeneratorsScrollView = View("GeneratorsScrollView", false);
			inventory.GrenadesScrollView = View("GrenadesScrollView", false);
			inventory.CompareItemsScrollView = View("CompareItemsScrollView", false);
			inventory.WeaponsSelected = Go("WeaponsSelected", inventory.transform);
			inventory.ShieldsSelected = Go("ShieldsSelected", inventory.transform, false);
			inventory.GeneratorsSelected = Go("GeneratorsSelected", inventory.transform, false);
			inventory.GrenadesSelected = Go("GrenadesSelected", inventory.transform, false);
			inventory.CompareSelected = Go("CompareSelected", inventory.transform, false);

			var categories = inventory.CategoryScript = Add<CategoryScript>(inventory.transform, "Categories");
			// Btn gets a null action and the listener is added afterwards, because the lambda
			// needs the button it passes to OnCategoryButtonClicked, and that button exists only
			// once Btn returns. Each button also gets a "Count" label starting at "0", and the
			// returned Image is what CategoryScript keeps for that category.
			Image Category(string name)
			{
				var button = Btn(categories.transform, name, null);
				button.onClick.AddListener(() => categories.OnCategoryButtonClicked(button));
				Label(button.transform, "Count", "0");
				return button.gameObject.AddComponent<Image>();
			}
			categories.WeaponsImage = Category("Weapons");
			categories.ShieldsImage = Category("Shields");
			categories.GeneratorsImage = Category("Generators");
			categories.GrenadesImage = Category("Grenades");
			categories.CompareImage = Category("Compare");

			// The same RectTransform becomes NewInventory.EquippedItems and the
			// EquippedItemsScript's own EquippedItems field, so both work on one panel.
			var equipped = inventory.EquippedItems = (RectTransform)Go("EquippedItems", inventory.transform).transform;
			var panel = equipped.gameObject.AddComponent<EquippedItemsScript>();
			panel.EquippedItems = equipped;
			Btn(equipped, "EquippedItemsButton", panel.EquippedItemsClicked);
			Label(equipped, "EquippedItemsCount");
			var slots = Add<SlotScript>(equipped, "Slots");
			// The count 8 sets how many slot frames exist; each gets a Button with no listener
			// here, SelectedImage and ItemIcon are passed false, and LockedOverlay is not.
			foreach (var frame in Many<ItemFrame>(slots.transform, "Slot", 8))
			{
				// Locked until NewInventory fills it with an equipped item.
				frame.gameObject.AddComponent<Button>();
				frame.SelectedImage = Go("SelectedImage", frame.transform, false);
				frame.ItemIcon = Add<Image>(frame.transform, "ItemIcon", false);
				frame.LockedOverlay = Go("LockedOverlay", frame.transform);
			}
			inventory.EquipTip = (RectTransform)Go("EquipTip", inventory.transform, false).transform;
			Btn(inventory.transform, "SaveButton", inventory.CheckBuild);

			Add<InventoryTips>(canvas, "InventoryTips");
			// The detailed view and its Blocker both sit under the shower and are passed false;
			// the Blocker gets no click action here.
			var shower = Add<ItemDetailedViewShower>(canvas, "ItemDetailedViewShower");
			shower.ItemDetailedView = Add<ItemDetailedView>(shower.transform, "ItemDetailedView", false);
			shower.Blocker = Btn(shower.transform, "Blocker", null, false);
			// BuildMainScene runs these same two builders, so the reward queue and the upgrade
			// dialog are built alike in both scenes.
			Rewards(canvas);
			UpgradeDialog(canvas);
		}
	}
}
