using System.Collections.Generic;

//Combat skills come in routes: the first skill learned chooses the route, and inside it a skill needs the one before it
public class CombatSkillRoutes
{
	public List<CombatSkill>[] routes;
	public EnchantType[] enchantTypes;
	public int selected = -1;

	public CombatSkillRoutes (List<CombatSkill>[] routes, EnchantType[] enchantTypes)
	{
		this.routes = routes;
		this.enchantTypes = enchantTypes;
	}

	//The route of a skill that may be learned now, or -1
	public int GetLearnableRoute (CombatSkill skill)
	{
		for (int i = 0; i < routes.Length; i++) {
			int j = routes [i].IndexOf (skill);
			if (j >= 0)
				return (selected < 0 || selected == i) && (j == 0 || routes [i] [j - 1].level > 0) ? i : -1;
		}
		return -1;
	}
}
