/*
 * Holds one item's table and server-assigned values as public fields with no behavior, so any code
 * reads or sets them directly.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 物品资料类
/// </summary>
public class PropData {
	
	/// <summary>
	/// Not initialized here, so it stays null until a caller assigns a list.
	/// </summary>
	public List<Attribute> prop_List;
	
	public int  propTypeID;  //装备ID 

	public int propID;  //装备自己ID 数值用来查表用

	public int propItemID;    //装备类型ID

	//Server Data
	public int propServerID;     //装备的唯一标识ID 数值是由Server来分配的
	
	public int propGrade;
	
	public string propName;

	public int propOwnerHeroId;  //装备主人ID
	
	public int propColor; //装备颜色标识

	public int propLevel;
	
	public int propStar;
	
	public int propPart;
	
	public int propPrice;
	
	public int propQuality;
	
	public int propStackCount;
	
	public int propBindType;
	
	public int propUseLevel;
	
	public string propVacation;
	
	public int propCurChip;

	public string propIntroduce;

	public bool isRandom;  //是否随机出卖价格

	public int strongPrice;

	public int strongPriceArg;

	/// <summary>
	/// Stat fields; like every unset int here, they default to zero.
	/// </summary>
	public int atkValue;

	public int atkSpeedValue;

	public int rangValue;

	public int hpValue;
}
