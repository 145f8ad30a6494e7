/*
 * Holds one hero's PK combat stats. On construction it looks up the hero's table entry by tableId
 * and copies the display fields (name, icons, colour, PK skill, level) into a new HeroData.
 */
using UnityEngine;

[System.Serializable]
public class PKHeroData
{
	//英雄属性值
	public int atk;
	/// <summary>
	/// hp is the current value, and TFHeroCard lowers it as damage lands.
	/// </summary>
	public int hp;
	public int id;
	//英雄攻击距离
	public int range;
	//英雄攻击速度
	public int speed;
	//英雄tableId
	public int tableId;
	
	//英雄等级
	public int level;
	public int vocationLevel;
	
	public HeroData heroData;
	
	public PKHeroData (int atk, int hp, int id, int range, int speed, int tableId, int level, int vocationLevel)
	{
		this.atk = atk;
		this.hp = hp;
		this.id = id;
		this.range = range;
		this.speed = speed;
		this.tableId = tableId;
		this.level = level;
		this.vocationLevel = vocationLevel;
		// StoreXMLDataManage must already hold the hero table when a PKHeroData is built.
		HeroXmlData heroxmldata = StoreXMLDataManage.GetInstance.GetHeroIdData (tableId);
		heroData = ChangeXmlHeroData (heroxmldata, level, vocationLevel);
	}

	/// <summary>
	/// Builds a fresh HeroData on each call; only the listed fields are set, and the rest keep
	/// HeroData's own initial values.
	/// </summary>
	public HeroData ChangeXmlHeroData (HeroXmlData heroxmldata, int herolevel, int vocationLevel)
	{
		HeroData heroData = new HeroData ()
		{
			curLevel = herolevel,
			vocationLevel = vocationLevel,
			tableId = heroxmldata.heroId,
			heroName = heroxmldata.heroName,
			itemIconId = heroxmldata.itemIcon,
            headIconID = heroxmldata.headIconID,
			color = heroxmldata.colorId,
			pkSkillId1 = heroxmldata.pkSkillId1
		};
		return heroData;
	}
}
