/*
 * Plain field holders: TowerData, marked Serializable, for a tower's attack, speed, range, buff
 * and crit settings; and SkillData, not marked, for a skill's type, cooldown, cost, attack area,
 * crit and added buff id.
 */
using System;
/// <summary>
/// Tower data.
/// </summary>
[Serializable]
public class TowerData
{
	public int towerId;
	public string towerName;
	public int heroLevel;
	public int towerType;
	public float atkArg;
	public float initialSpeed;
	public int speedArg;
	public float minSpeed;
	public int initialAang;
	public float rangAtk;
	public int maxRang;
	public float changeAtkArg;
	public int buffId;
	public string towerDesc;
	public float critProbability;
	public float critArg;
}

/// <summary>
/// Skill data.
/// </summary>
public class SkillData
{
	public int skillId;
	public string skillName;
	public int skillType;
	public string skillDesc;
	public int skillCd;
	public int skillCost;
	public float atkarg;
	public int atkArea;
	public float crit;
	public float critArg;
	public int addBuffId;
}
