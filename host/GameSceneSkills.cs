// The package's skill and mount tabs as the editor holds them: a skill entry for each skill of the tree with its
// click event, the level-up and reset buttons; the mount pages, their arrows, the buy, summon-choice and feed buttons,
// and the feed dialog with its background.
using System.Collections.Generic;
using UnityEngine;

public static partial class GameScene
{
	static partial void WireSkills(GameSceneController controller)
	{
		// the skill tab: the combat routes' skills in order, then the passive skills
		NewUITabSkill skill = Shared<NewUITabSkill>();
		SkillTree tree = new SkillTree();
		List<UISkillEntry> combat = new List<UISkillEntry>();
		for (int route = 0; route < tree.combatSkills.routes.Length; route++)
		{
			for (int i = 0; i < tree.combatSkills.routes[route].Count; i++)
			{
				combat.Add(SkillEntry("Combat" + route + i, skill.transform, UISkillButtonEvent.MagicType.Combat, route, i));
			}
		}
		skill.combatSkillEntrys = combat.ToArray();
		skill.passiveSkillEntrys = new UISkillEntry[tree.passiveSkills.Count];
		for (int i = 0; i < tree.passiveSkills.Count; i++)
		{
			skill.passiveSkillEntrys[i] = SkillEntry("Passive" + i, skill.transform, UISkillButtonEvent.MagicType.Passive, 0, i);
		}
		Button("BtUpgrade", skill.transform, skill.UpgradeCurrentSelected);
		Button("BtReset", skill.transform, skill.ResetSkillTree);

		// the mount tab: a page for each mount the game keeps, the arrows, the locked page's buy button and the
		// unlocked page's summon choice and feed button; the feed dialog starts closed
		NewUITabMount mount = Shared<NewUITabMount>();
		mount.pageFlag = new UIMountPageButtonEvent[GlobalData.mountUnlockArray.Length];
		for (int i = 0; i < mount.pageFlag.Length; i++)
		{
			UIMountPageButtonEvent page = mount.pageFlag[i] = (UIMountPageButtonEvent)Button(Add<UISprite>("Page" + i, mount.transform).gameObject, typeof(UIMountPageButtonEvent));
			page.index = i;
			page.lockSpriteName = "mount_locked";
			page.normalSpriteaName = "mount" + i;
		}
		mount.pagePrev = Add<UIButton>("PagePrev", mount.transform);
		Button(mount.pagePrev.gameObject, typeof(UIMountArrowButtonEvent));
		mount.pageNext = Add<UIButton>("PageNext", mount.transform);
		((UIMountArrowButtonEvent)Button(mount.pageNext.gameObject, typeof(UIMountArrowButtonEvent))).type = UIMountArrowButtonEvent.ArrowType.Succ;
		mount.coinSpriteName = "coin";
		mount.gemSpriteName = "gem";
		mount.lockedGroup = Child("Locked", mount.transform).gameObject;
		Button("BtBuy", mount.lockedGroup.transform, mount.BuySelectedMount);
		mount.unlockedGroup = Child("Unlocked", mount.transform).gameObject;
		OnClick(mount.imgSummonBack = Add<UISprite>("imgSummonBack", mount.unlockedGroup.transform), mount.SelectSummoningMount);
		OnClick(mount.imgFeedItem = Add<UISprite>("imgFeedItem", mount.unlockedGroup.transform), mount.HandleFeedButtonEvent);
		mount.ojDialogFeedList = Child("DialogFeed", mount.transform).gameObject;
		Button(Child("Background", mount.ojDialogFeedList.transform).gameObject, typeof(UIMountFeedBackgroundTouchEvent));
		mount.feedItemList = Add<UIScrollView>("FeedList", mount.ojDialogFeedList.transform);
		mount.feedListOffset = 60f;
		mount.ojDialogFeedList.SetActive(false);
	}

	// A skill's entry: its button, which carries the click event naming the skill
	static UISkillEntry SkillEntry(string name, Transform parent, UISkillButtonEvent.MagicType type, int route, int index)
	{
		UISkillEntry entry = Add<UISkillEntry>(name, parent);
		entry.button = entry.gameObject.AddComponent<UIButton>();
		entry.buttonEvent = (UISkillButtonEvent)Button(entry.gameObject, typeof(UISkillButtonEvent));
		entry.buttonEvent.magicType = type;
		entry.buttonEvent.routeIndex = route;
		entry.buttonEvent.index = index;
		return entry;
	}
}
