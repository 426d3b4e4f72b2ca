// The items' panels as the editor holds them: the package with its five tabs (0 equip, 1 items, 2 crafting,
// 3 skill, 4 mount), the furnace/oven panel, the chest panel, their slot prefabs and the buttons' handlers.
using System;
using System.Linq;
using UnityEngine;

public static partial class GameScene
{
	static partial void WireItems(GameSceneController controller)
	{
		// Gives one sprite name per item id: "icon0", "icon1" and so on, up to the list's length
		// minus one.
		Shared<UIItemIconFactory>().spriteNames = Enumerable.Range(0, Item.itemPropertyList.Length).Select(id => "icon" + id).ToArray();
		NewUIPlaying playing = controller.uiPlaying;
		// Makes the sprite only if the field is still unset; otherwise the sprite already there is
		// the one that becomes the button.
		if (playing.imgPackage == null) playing.imgPackage = Add<UISprite>("imgPackage", playing.transform);
		// Button adds a listener if there is none, then the click event component, through Attach,
		// so Fill can later set that component's fields from the scene.
		Button(playing.imgPackage.gameObject, typeof(UIPackageButtonEvent));

		// the package and its tabs
		NewUIPackage package = Shared<NewUIPackage>();
		package.uiTabHolder = Add<NewUITabHolder>("TabHolder", package.transform);
		// The equip and items tabs are kept in locals and enter the package only through uiTabs.
		// The order of uiTabs gives the indices 0 to 4 that the tab buttons and
		// backgroundSpriteNames use.
		NewUITabEquip equip = Add<NewUITabEquip>("TabEquip", package.transform);
		NewUITabItems items = Add<NewUITabItems>("TabItems", package.transform);
		package.uiTabCrafting = Add<NewUITabCrafting>("TabCrafting", package.transform);
		package.uiTabMount = Add<NewUITabMount>("TabMount", package.transform);
		package.uiTabHolder.uiTabs = new NewUITabBase[] { equip, items, package.uiTabCrafting, Add<NewUITabSkill>("TabSkill", package.transform), package.uiTabMount };
		package.uiTabMount.prefabFeedEntry = Slot("FeedItem", null, "imgBt").gameObject;
		package.uiTabHolder.btTabs = new TabButtonEntry[5];
		package.backgroundSpriteNames = new[] { "bg_equip", "bg_items", "bg_crafting", "bg_skill", "bg_mount" };
		for (int i = 0; i < 5; i++)
		{
			// Each tab button is a child of the tab holder, with its click event's tabIndex set to
			// its position i.
			TabButtonEntry tab = package.uiTabHolder.btTabs[i] = Add<TabButtonEntry>("Tab" + i, package.uiTabHolder.transform);
			tab.selectedSpriteName = "tab_on";
			tab.unselectedSpriteName = "tab_off";
			((UIPackageTabButtonEvent)Button(tab.gameObject, typeof(UIPackageTabButtonEvent))).tabIndex = i;
		}
		// The assignment happens inside the call, so imgClose is both the field and the clicked
		// widget.
		OnClick(package.imgClose = Add<UISprite>("imgClose", package.transform), package.HideUIPackage);

		items.shortPackageItems = new NewUIItemPackageEntry[6];
		for (int i = 0; i < 6; i++)
		{
			// Six short slots, each with a select event that points back to the items tab.
			items.shortPackageItems[i] = Slot("Short" + i, items.transform, "imgBt", typeof(UIPackageItemSelectEvent));
			items.shortPackageItems[i].imgBt.GetComponent<UIPackageItemSelectEvent>().uiTabItems = items;
		}
		// With a null parent the slot prefab sits at the scene root.
		items.prefabItem = Slot("PackageItem", null, "imgBt", typeof(UIPackageItemSelectEvent)).gameObject;
		items.itemPosOffset = new Vector2(60f, -60f);
		items.ojAddItemPackage = Child("AddItemPackage", items.transform).gameObject;
		OnClick(items.ojAddItemPackage, items.ExpandInventory);

		NewUITabCrafting crafting = package.uiTabCrafting;
		// The converter reuses this same prefab further down.
		crafting.prefabItemList = Entry<NewUIItemCraftEntry>("CraftItem", null, "imgBt").gameObject;
		crafting.prefabItemList.GetComponent<NewUIItemCraftEntry>().selectedSpriteNames = new[] { "craft_on", "craft_grey_on" };
		crafting.prefabItemList.GetComponent<NewUIItemCraftEntry>().unselectedSpriteNames = new[] { "craft_off", "craft_grey_off" };
		crafting.itemListOffset = -60f;
		// Four icon and count widgets, named Material0 to Material3 and MaterialNum0 to
		// MaterialNum3.
		crafting.imgMaterialIcons = Widgets<UISprite>("Material", crafting.transform, 4);
		crafting.txtMaterialNums = Widgets<UILabel>("MaterialNum", crafting.transform, 4);
		OnClick(crafting.imgCrafting = Add<UISprite>("imgCrafting", crafting.transform), crafting.HandleCraftEvent);

		equip.ojPlayerStatus = Child("PlayerStatus", equip.transform).gameObject;
		// The status object is a child of PlayerStatus, and that parent is also the button that
		// shows it.
		Add<NewUIPlayerStatus>("Status", equip.ojPlayerStatus.transform);
		Button(equip.ojPlayerStatus, typeof(UIEquipShowStatusEvent));
		equip.equipedArmor = new NewUIItemPackageEntry[5];
		for (int i = 0; i < 5; i++)
		{
			// Five armor slots, each with a select event that points back to the equip tab.
			equip.equipedArmor[i] = Slot("Armor" + i, equip.transform, "imgBt", typeof(UIEquipTypeSelectEvent));
			equip.equipedArmor[i].imgBt.GetComponent<UIEquipTypeSelectEvent>().uiTabEquip = equip;
		}
		equip.armorItemPrefab = Slot("ArmorItem", null, "imgBack", typeof(UIEquipArmorSelectEvent)).gameObject;
		equip.offset = new Vector2(60f, -60f);
		EquipMaterialController dress = Add<EquipMaterialController>("PlayerModel", equip.transform);
		dress.armorRenderers = Widgets<MeshRenderer>("Armor", dress.transform, 5);
		// One material for each ItemMaterial value.
		dress.materials = Materials(Enum.GetValues(typeof(ItemMaterial)).Length);

		// the furnace or oven
		NewUIConverter converter = Shared<NewUIConverter>();
		converter.prefabItemList = crafting.prefabItemList;
		// Entry puts the click event (its name ends in Event) and the UIButton (not a game type)
		// on the button child. NewUICirclePercentage gets a child of its own, and Fill then points
		// queueEntry.circlePercentage at it.
		NewUIItemConverterEntry queueEntry = Entry<NewUIItemConverterEntry>("QueueItem", null, "imgBt", typeof(UIConverterQueueSelectButtonEvent), typeof(UIButton), typeof(NewUICirclePercentage));
		// Ten percent sprites, named Percent0 to Percent9.
		queueEntry.circlePercentage.percentageImg = Widgets<UISprite>("Percent", queueEntry.circlePercentage.transform, 10);
		converter.prefabQueueList = queueEntry.gameObject;
		converter.prefabFuelList = Slot("FuelItem", null, "imgBt").gameObject;
		converter.itemListOffset = converter.fuelListOffset = -60f;
		converter.queueListOffset = 60f;
		converter.imgMaterialIcons = Widgets<UISprite>("Material", converter.transform, 4);
		converter.txtMaterialNums = Widgets<UILabel>("MaterialNum", converter.transform, 4);
		converter.imgFlags = Widgets<UISprite>("Flag", converter.transform, 3);
		converter.flagOnSpriteName = "flag_on";
		converter.flagOffSpriteName = "flag_off";
		OnClick(converter.imgBtAdd = Add<UISprite>("imgBtAdd", converter.transform), converter.HandleAddCompoundEvent);
		OnClick(converter.imgFuelButton = Add<UISprite>("imgFuelButton", converter.transform), converter.HandleFuelEvent);
		OnClick(converter.imgClose = Add<UISprite>("imgClose", converter.transform), converter.HandleExitEvent);
		converter.btAddQueueCount = Add<UIButton>("btAddQueueCount", converter.transform);
		converter.btAddQueueCount.onClick.Add(new EventDelegate(converter.HandleAddQueueCountEvent));
		converter.ojDialogFuelList = Child("DialogFuel", converter.transform).gameObject;
		Button(Child("Background", converter.ojDialogFuelList.transform).gameObject, typeof(UIConverterFuelBackgroundTouchEvent));

		// the chest: its slots and the player's
		UIChest chest = Shared<UIChest>();
		chest.uiChestPackage = Add<UIChestPackage>("ChestPackage", chest.transform);
		chest.uiChestPlayerPackage = Add<UIChestPackage>("PlayerPackage", chest.transform);
		// Both chest packages share one slot prefab and one offset.
		chest.uiChestPackage.prefabItem = chest.uiChestPlayerPackage.prefabItem = Slot("ChestItem", null, "imgBt").gameObject;
		chest.uiChestPackage.itemPosOffset = chest.uiChestPlayerPackage.itemPosOffset = new Vector2(60f, -60f);
		OnClick(chest.imgClose = Add<UISprite>("imgClose", chest.transform), controller.HideChestInterface);
	}

	// An entry of a list as the editor holds it: its clickable part (the field named button, with a listener, the
	// click event and button given) and its parts of the game's own types; the rest filled from its own parts
	static T Entry<T>(string name, Transform parent, string button, params Type[] types) where T : Component
	{
		// The entry's root sits under parent, or at the scene root when parent is null.
		Transform root = Child(name, parent);
		T entry = root.gameObject.AddComponent<T>();
		GameObject bt = Child(button, root).gameObject;
		// T must have a public field named button that can hold a UISprite. GetField finds it by
		// that name, and a missing field makes the call throw.
		typeof(T).GetField(button).SetValue(entry, bt.AddComponent<UISprite>());
		bt.AddComponent<UIEventListener>();
		foreach (Type type in types)
		{
			(type.Assembly == game && !type.Name.EndsWith("Event") ? Child(type.Name, root).gameObject : bt).AddComponent(type);
		}
		// Fills every part of the entry against the entry's root, so references stay inside the
		// entry. The sprite set above is no longer null and is kept.
		foreach (Component component in root.GetComponentsInChildren<Component>(true))
		{
			Fill(component, root.gameObject);
		}
		return entry;
	}

	// An item slot: its icon, count, back and wear bar
	static NewUIItemPackageEntry Slot(string name, Transform parent, string button, params Type[] types)
	{
		// NewUIDurabilityBar is appended to the given types, so every slot gets a bar on its own
		// child, which Fill then assigns to durabilityBar.
		NewUIItemPackageEntry slot = Entry<NewUIItemPackageEntry>(name, parent, button, [.. types, typeof(NewUIDurabilityBar)]);
		slot.selectSpriteName = "slot_on";
		slot.unselectSpriteName = "slot_off";
		slot.durabilityBar.uiSprite = slot.durabilityBar.gameObject.AddComponent<UISprite>();	//the wear bar is a sprite itself (the tutorials raise its depth)
		return slot;
	}

	static T[] Widgets<T>(string name, Transform parent, int count) where T : Component
	{
		T[] widgets = new T[count];
		for (int i = 0; i < count; i++)
		{
			// Names the widgets name0 to name(count-1), each on its own child.
			widgets[i] = Child(name + i, parent).gameObject.AddComponent<T>();
		}
		return widgets;
	}

	// A clickable object carrying a listener and its click event (filled from the scene)
	static Component Button(GameObject go, Type clickEvent)
	{
		// Adds a listener only when there is none, so a second Button call on one object does not
		// add another.
		if (go.GetComponent<UIEventListener>() == null) go.AddComponent<UIEventListener>();
		return Attach(go, clickEvent);
	}

	static void OnClick(Component widget, EventDelegate.Callback handler)
	{
		OnClick(widget.gameObject, handler);
	}

	static void OnClick(GameObject go, EventDelegate.Callback handler)
	{
		// Each call adds another UIButton, and with it a separate onClick list holding the one
		// handler.
		go.AddComponent<UIButton>().onClick.Add(new EventDelegate(handler));
	}
}
