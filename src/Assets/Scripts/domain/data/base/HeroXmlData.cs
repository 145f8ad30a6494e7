 using UnityEngine;

[System.Serializable]//让这个结构在检视面板中可以修改
public class HeroXmlData
{
	public int heroId;//通用id 便于存储

    public int headIconID;//头像id

	public string heroName;//名字

	public string heroDesc;

	public int colorId;//颜色

    public int star;//星级

    public int occurld;//出现关卡场景id

    public string occurLevel;//出现关卡文本


    public int upType;//升级材料类型
    public int upHero;//升级材料id
    public int upLevel;//升级等级
    public int needCoin;//升级铜币
    public int needExploit;//升级功勋
    public string needHero;//需要英雄
    public string randHero;//随机英雄

	public int fire;//特技
    public int towerSkill;//塔防技能
    public int pkSkillId1;//PK技能
    

    public int attack;//攻击力
	public int attackArg;//攻击加成
	public int speed;//攻速
	public int speedArg;//攻速加成
	public int rang;//攻击范围
	public int rangArg;//范围加成
	public int Hp;//力量  
	public int HpArg;//生命加成

   
    public int itemIcon;
    public int magicSoulType;
}


public class PlayerXmlData
{
    public int heroLevel;
    public int heroExp;
    public int heroListNumber;
    public int heroPackNum;
    public int heroTrainNum;
}
