/*
 * Runs the skill tab. Combat skills come as routes (lists of skills), laid out in order across
 * combatSkillEntrys, and passive skills map one-to-one onto passiveSkillEntrys.
 * currentSelectedButton is the shared selection. Picking a button fills the name, description and
 * extra labels, then RefreshSkills redraws selectability, levels and highlight. Upgrades go
 * through SkillManager.LevelUpSkill, and a reset goes through a coin purchase confirmation whose
 * callback resets the tree.
 */
using UnityEngine;

public class NewUITabSkill : NewUITabBase
{
    public SkillManager skillManager;
    public UILabel skillPoints;
    public UILabel skillName;
    public UILabel skillDescription;
    public UILabel skillExtra;
    public UISkillEntry[] combatSkillEntrys;
    public UISkillEntry[] passiveSkillEntrys;

    private string errorMessage;

    private UISkillButtonEvent currentSelectedButton;

    public override void Show()
    {
        // Filled again on every Show; clearing the labels and the selection before RefreshSkills
        // means no entry is highlighted.
        skillManager = World.instance.player.skillManager;
        skillName.text = string.Empty;
        skillDescription.text = string.Empty;
        skillExtra.text = string.Empty;
        base.Show();
        currentSelectedButton = null;
        RefreshSkills();
    }

    public override bool IsLevelLimited()
    {
        return !World.instance.player.skillManager.CanUseSkill();
    }

    public override string GetErrorMessage()
    {
        if (string.IsNullOrEmpty(errorMessage))
        {
            // Built on the first call and cached afterwards.
            errorMessage = string.Format(GlobalStringManager.dict["error_level_limit"], 0);
        }
        return errorMessage;
    }

    private void RefreshSkills()
    {
        skillPoints.text = skillManager.SkillPoints.ToString();
        SkillTree skillTree = skillManager.skillTree;
        // Running index across all routes. Example: with routes of 3 and 3 skills, route 1 skill 0
        // is entry 3.
        int entryIndex = 0;
        for (int i = 0; i < skillTree.combatSkills.routes.Length; i++)
        {
            for (int j = 0; j < skillTree.combatSkills.routes[i].Count; j++)
            {
                // With no route chosen (selected < 0), only the first skill of each route is
                // selectable.
                if (skillTree.combatSkills.selected < 0 && j == 0)
                {
                    combatSkillEntrys[entryIndex].SetSelectable();
                }
                else if (skillTree.combatSkills.selected < 0 && j > 0)
                {
                    combatSkillEntrys[entryIndex].SetUnselectable();
                }
                else if (i == skillTree.combatSkills.selected)
                {
                    if (j == 0)
                    {
                        combatSkillEntrys[entryIndex].SetSelectable();
                    }
                    else
                    {
                        if (skillTree.combatSkills.routes[i][j - 1].level > 0)
                        {
                            combatSkillEntrys[entryIndex].SetSelectable();
                        }
                        else
                        {
                            combatSkillEntrys[entryIndex].SetUnselectable();
                        }
                    }
                }
                else
                {
                    combatSkillEntrys[entryIndex].SetUnselectable();
                }
                combatSkillEntrys[entryIndex].SetLevel(skillTree.combatSkills.routes[i][j].level);
                // The highlight follows currentSelectedButton by reference.
                if (combatSkillEntrys[entryIndex].buttonEvent == currentSelectedButton)
                {
                    combatSkillEntrys[entryIndex].SetSelected();
                }
                else
                {
                    combatSkillEntrys[entryIndex].SetUnselected();
                }
                ++entryIndex;
            }
        }
        for (int i = 0; i < skillTree.passiveSkills.Count; i++)
        {
            passiveSkillEntrys[i].SetLevel(skillTree.passiveSkills[i].level);
            if (passiveSkillEntrys[i].buttonEvent == currentSelectedButton)
            {
                passiveSkillEntrys[i].SetSelected();
            }
            else
            {
                passiveSkillEntrys[i].SetUnselected();
            }
        }
    }

    public void HandleSkillEvent(UISkillButtonEvent skillButtonEvent)
    {
        AudioManager.instance.PlayButtonSound();
        // Picking the already selected button changes nothing past the click sound.
        if (currentSelectedButton == skillButtonEvent)
        {
            return;
        }
        currentSelectedButton = skillButtonEvent;
        SkillTree skillTree = skillManager.skillTree;
        if (skillButtonEvent.magicType == UISkillButtonEvent.MagicType.Combat)
        {
            skillName.text = skillTree.combatSkills.routes[skillButtonEvent.routeIndex][skillButtonEvent.index].name;
            skillDescription.text = skillTree.combatSkills.routes[skillButtonEvent.routeIndex][skillButtonEvent.index].GetDescription();
            // A level-limited skill shows the limit text and its required level, each after an
            // NGUI color tag. Otherwise combat skills show their extra description.
            if(skillTree.combatSkills.routes[skillButtonEvent.routeIndex][skillButtonEvent.index].IsLevelLimited())
            {
                skillExtra.text = "[00ffb4]" + GlobalStringManager.dict["skill_level_limit"] + "[ff0000]" + skillTree.combatSkills.routes[skillButtonEvent.routeIndex][skillButtonEvent.index].GetLimitedLevel();
            }
            else
            {
                skillExtra.text = skillTree.combatSkills.routes[skillButtonEvent.routeIndex][skillButtonEvent.index].GetExtraDescription();
            }
        }
        else
        {
            skillName.text = skillTree.passiveSkills[skillButtonEvent.index].name;
            skillDescription.text = skillTree.passiveSkills[skillButtonEvent.index].GetDescription();
            if (skillTree.passiveSkills[skillButtonEvent.index].IsLevelLimited())
            {
                skillExtra.text = "[00ffb4]" + GlobalStringManager.dict["skill_level_limit"] + "[ff0000]" + skillTree.passiveSkills[skillButtonEvent.index].GetLimitedLevel();
            }
            else
            {
                // Passive skills have no extra description, so the line is cleared.
                skillExtra.text = string.Empty;
            }
        }
        RefreshSkills();
    }

    public void UpgradeCurrentSelected()
    {
        AudioManager.instance.PlayButtonSound();
        UISkillButtonEvent skillButtonEvent = currentSelectedButton;
        if(skillButtonEvent == null)
        {
            return;
        }
        SkillTree skillTree = skillManager.skillTree;
        bool levelUpSucceed = false;
        if (skillButtonEvent.magicType == UISkillButtonEvent.MagicType.Combat)
        {
            // The labels change only when the level-up succeeds. On failure the tab, including the
            // skill point count, stays as it was.
            levelUpSucceed = skillManager.LevelUpSkill(skillTree.combatSkills.routes[skillButtonEvent.routeIndex][skillButtonEvent.index]);
            if (levelUpSucceed)
            {
                skillName.text = skillTree.combatSkills.routes[skillButtonEvent.routeIndex][skillButtonEvent.index].name;
                skillDescription.text = skillTree.combatSkills.routes[skillButtonEvent.routeIndex][skillButtonEvent.index].GetDescription();
                if (skillTree.combatSkills.routes[skillButtonEvent.routeIndex][skillButtonEvent.index].IsLevelLimited())
                {
                    skillExtra.text = "[00ffb4]" + GlobalStringManager.dict["skill_level_limit"] + "[ff0000]" + skillTree.combatSkills.routes[skillButtonEvent.routeIndex][skillButtonEvent.index].GetLimitedLevel();
                }
                else
                {
                    skillExtra.text = skillTree.combatSkills.routes[skillButtonEvent.routeIndex][skillButtonEvent.index].GetExtraDescription();
                }
            }
        }
        else 
        {
            levelUpSucceed = skillManager.LevelUpSkill(skillTree.passiveSkills[skillButtonEvent.index]);
            if (levelUpSucceed)
            {
                skillName.text = skillTree.passiveSkills[skillButtonEvent.index].name;
                skillDescription.text = skillTree.passiveSkills[skillButtonEvent.index].GetDescription();
                if (skillTree.passiveSkills[skillButtonEvent.index].IsLevelLimited())
                {
                    skillExtra.text = "[00ffb4]" + GlobalStringManager.dict["skill_level_limit"] + "[ff0000]" + skillTree.passiveSkills[skillButtonEvent.index].GetLimitedLevel();
                }
                else
                {
                    skillExtra.text = string.Empty;
                }
            }
        }
        if (levelUpSucceed)
        {
            RefreshSkills();
        }
    }

    public void ResetSkillTree()
    {
        AudioManager.instance.PlayButtonSound();
        int cost = skillManager.skillTree.ResetMoney;
        // A reset cost of 0 or less offers no reset.
        if (cost <= 0)
        {
            return;
        }

        // Charged in coins; the tree is reset only through ResetSkillTreeCallBack.
        GameSceneController.instance.uiPurchaseComfirmation.Show(GlobalStringManager.dict["purchase_reset_skills"], cost, MoneyType.Coin, ResetSkillTreeCallBack, JumpType.SkillReset);
    }

    private void ResetSkillTreeCallBack()
    {
        skillManager.ResetSkillTree();
        RefreshSkills();
        // The name and description labels keep the last selection; only the extra line is cleared.
        skillExtra.text = string.Empty;
    }
}
