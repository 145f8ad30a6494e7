using UnityEngine;

/// <summary>
/// 技能个体数据
/// </summary>
public class PKSkillData  {

    public int id;  	//技能id
    public string name;     //技能名称

    public float hurtArg;   //技能伤害系数
    public string description;  //技能描述
    public float skillPer;      //技能概率
    public string effect;       //技能特效
    public int skillIcon;      // 技能图标
    public int nameIcon;       // 技能名称图标

}
