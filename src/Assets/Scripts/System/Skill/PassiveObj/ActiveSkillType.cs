// The kinds of ActiveSkill.activeSkillType (0, the default, is a skill used once per charge).
public static class ActiveSkillType
{
	public const int OnOffActiveSkill = 1;
}
