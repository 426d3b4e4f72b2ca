// The portal panel as the editor holds it: its two tabs (the world's portals, the dungeons), the list's entry prefab,
// the name field, the activate and go buttons, a dungeon's requirements and rewards; and the boss stage's design data
// (where the player and the boss start) and the bosses' own.
using UnityEngine;

public static partial class GameScene
{
	static partial void WirePortals(GameSceneController controller)
	{
		UIPortal portal = Shared<UIPortal>();
		UIPortalEntry entry = (UIPortalEntry)Prefab("PortalEntry", typeof(UIPortalEntry), typeof(UIEventListener));
		entry.normalSpriteName = "portal_off";
		entry.selectedSpriteName = "portal_on";
		entry.inactiveSpriteName = "portal_grey";
		portal.portalEntryPrefab = entry.gameObject;
		portal.listOffset = -60f;
		portal.inputField = Add<UIInput>("InputName", portal.transform);
		portal.inputField.label = Add<UILabel>("Label", portal.inputField.transform);
		Attach<UIPanel>((portal.portalList = Add<UIScrollView>("PortalList", portal.transform)).gameObject);	//a scroll view has its own panel

		// the tabs: their backgrounds are the buttons
		portal.mainBackground = Add<UISprite>("TabMain", portal.transform);
		((UIPortalSwitchTabEvent)Button(portal.mainBackground.gameObject, typeof(UIPortalSwitchTabEvent))).type = PortalType.Main;
		portal.btDungeonTab = Add<UIButton>("TabDungeon", portal.transform);
		portal.dungeonBackground = portal.imgTabDungeon = Attach<UISprite>(portal.btDungeonTab.gameObject);
		((UIPortalSwitchTabEvent)Button(portal.btDungeonTab.gameObject, typeof(UIPortalSwitchTabEvent))).type = PortalType.Dungeon;
		portal.normalTabSpriteName = "tab_off";
		portal.highLightTabSpriteName = "tab_on";
		portal.normalMainTitleSpriteName = "title_portal_off";
		portal.highLightMainTitleSpriteName = "title_portal_on";
		portal.normalDungeonTitleSpriteName = "title_dungeon_off";
		portal.highLightDungeonTitleSpriteName = "title_dungeon_on";

		OnClick(portal.imgPortalState = Add<UISprite>("imgPortalState", portal.transform), portal.ChangePortalState);
		OnClick(portal.imgPortalEnter = Add<UISprite>("imgPortalEnter", portal.transform), portal.EnterCurrentSelectedPortal);
		Button("BtClose", portal.transform, controller.HidePortalInterface);
		portal.dungeonDescription = Child("DungeonDescription", portal.transform).gameObject;
		portal.dungeonRequirements = new NewUIItemPackageEntry[3];
		portal.dungeonRewards = new NewUIItemPackageEntry[3];
		for (int i = 0; i < 3; i++)
		{
			portal.dungeonRequirements[i] = Slot("Requirement" + i, portal.dungeonDescription.transform, "imgBt");
			portal.dungeonRewards[i] = Slot("Reward" + i, portal.dungeonDescription.transform, "imgBt");
		}

		// the boss stage: the player starts by its portal, the boss across the stage
		World world = Shared<World>();
		world.playerSpawnPositionInBossStage = new Vector3(-16.5f, 100f, -16.5f);
		world.bossSpawnPosition = new Vector3(16.5f, 90f, 16.5f);
		EntityVampire vampire = (EntityVampire)Shared<EntityFactory>().entityList[(int)AnimalType.vampire];
		vampire.crawlSpeed = 4f;
		vampire.healthLinePercentage = 50f;
		vampire.magicAttackRadius = 12f;
		vampire.magicHitTime = 0.5f;
		vampire.magicAttackDuration = 1f;
		vampire.magicCooltime = 3f;
	}
}
