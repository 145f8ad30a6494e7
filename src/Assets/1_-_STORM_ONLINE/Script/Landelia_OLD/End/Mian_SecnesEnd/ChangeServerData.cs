/*
 * Turns server JSON into client data and display text for a game's main scene: marquee notices,
 * hunt drops, arena streak messages, hero and item records, player stats and activity configs. A
 * single lazily created instance holds the lookup lists and the accumulated notice and prompt
 * lists. UpdatePrompt appends raw notices and then calls SaveNoticeDesc, which rebuilds every
 * formatted line from the whole accumulated list. PlayerDataUpdate writes into HeroDataManage's
 * player record and then calls JudgePlayerGrade. That method compares the new level with the
 * static nowPlayerLevel and may open a level-up window, which DestroyPlayerGrade later removes.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class ChangeServerData 
{
	public bool isAccount = false;
	private static ChangeServerData instance = null;
	
	private TWFunctionClass functionClass;
	public List<string> m_TwoSmallType;
	public List<string> m_ThreeSmallType;
	public List<string> m_Gride_list;
	public List<string> m_NoticePromptDesc_list;
	
	private ChangeServerData()
	{
		// The five labels are picked by smallType for bigType 2 notices, so smallType must be
		// 1..5. Index 0 stands for smallType 1.
		m_TwoSmallType = new List<string>() { "开启宝箱(礼包)", "魔导士碎片合成", "VIP奖励", "招募", "进化" };
		// The three labels are picked by smallType for bigType 3 notices, so smallType must be
		// 1..3.
		m_ThreeSmallType = new List<string>() { "开启宝箱(礼包)", "装备碎片合成", "VIP奖励" };
		// Index i holds the grade letter for star or color value i+1. For example, value 3 gives
		// "B" and value 7 gives "SSS".
		m_Gride_list = new List<string>() { "D", "C", "B", "A", "S", "SS", "SSS" };
		// Holds ten streak phrases. UpdatePKPrompt picks index 0 for 3–10 wins, index 1 for 11–20,
		// and so on up to index 9 for 91 or more.
		m_PKDesc_list = new List<string>() { "次，完成了人生中的第一滴血", "次，初露锋芒", "次，正在大杀特杀", "次，完全主宰了比赛",
													"次，杀人如麻", "次，无人能挡", "次，已经变态了", "次，杀的跟妖怪一样",
													"次，像神一样的存在", "次，超越了神的境界，麻烦谁去杀了他吧" };
		
		m_GrowthList = new List<GrowthData>();
		functionClass = new TWFunctionClass();
		m_Notice_List = new List<NoticePrompt>();
		m_NoticePromptDesc_list = new List<string>();
		
		m_Huntlist = new List<HuntRecord>();
		
		m_PkFightPrompt_List = new List<string>();
	}
	public static ChangeServerData GetInstance
	{
		get{
			// The instance is created on first access and reused afterwards, so all list contents
			// persist across calls for the life of the program.
			if(instance == null)
			{
				instance = new ChangeServerData();
			}
			return instance;
		}
	}
	
	/// <summary>
	/// Prefixes the hero name with the colour code for color and appends the grade letter for star.
	/// Star 1..7 maps through m_Gride_list, so star 5 appends "S". Any star outside 1..7 leaves the
	/// name without a grade suffix, because the loop finds no match.
	/// </summary>
	public string GetGrideDesc(int star, int color, string heroName)
	{
		string str = TFWordWithTableClass.GetInstance().GetColorRGB(color)+heroName;
		for(int i = 0; i < m_Gride_list.Count; i ++)
		{
			if( star == (i+1) )
			{
				str += "【"+m_Gride_list[i]+"级】";
				break;
			}
		}
		return str;
	}
	
	#region 服务器走马灯提示
	/// <summary>
	/// Null entries are skipped. Notices are appended and never cleared here, so every call adds to
	/// the history that SaveNoticeDesc formats again in full.
	/// </summary>
	public void UpdatePrompt(JsonData marqueueList )
	{
		for(int i = 0; i < marqueueList.Count; i ++)
		{
			if( marqueueList[i] != null )
			{
				NoticePrompt noticePrompt = new NoticePrompt();
				noticePrompt.bigType = (int)marqueueList[i]["bigType"];
				noticePrompt.smallType = (int)marqueueList[i]["smallType"];
				noticePrompt.color = (int)marqueueList[i]["color"];
				noticePrompt.content = marqueueList[i]["content"].ToString();
				noticePrompt.playerName = marqueueList[i]["name"].ToString();
				
				m_Notice_List.Add(noticePrompt);
			}
		}
		// Regenerates the whole description list from every notice received so far, not only from
		// this batch.
		SaveNoticeDesc();
	}
	
	public void SaveNoticeDesc()
	{
		// The output list is rebuilt from scratch each time, so calling this twice gives the same
		// list without duplicate lines.
		m_NoticePromptDesc_list.Clear();
		string str = "";
		
		//玩家【XXX】升级到#FF0000VIPXX[-]
		//玩家【XXX】通过【开启宝箱(礼包)】获得[6944FF]A级[-]魔导士[6944FF]达芬奇
		//玩家【XXX】通过【魔导士碎片合成】获得[6944FF]A级[-]魔导士[6944FF]达芬奇
		//玩家【XXX】通过【VIP奖励】获得[6944FF]XXX
		for(int i = 0;  i < m_Notice_List.Count; i ++)
		{
			// Only bigType values 1–4 produce a line. Notices with any other bigType stay in
			// m_Notice_List but get no description.
			if(m_Notice_List[i].bigType == 1)
			{
				str = "玩家【"+m_Notice_List[i].playerName+"】升级到#FF0000VIP"+m_Notice_List[i].content+"[-]";
				m_NoticePromptDesc_list.Add(str);
			}
			else if(m_Notice_List[i].bigType == 2)
			{
				str = "玩家【"+m_Notice_List[i].playerName+"】通过";
				str += ResultBigTypeTwo( m_Notice_List[i].color, m_Notice_List[i].smallType, m_Notice_List[i].content );
				m_NoticePromptDesc_list.Add(str);
			}
			else if(m_Notice_List[i].bigType == 3)
			{
				str = "玩家【"+m_Notice_List[i].playerName+"】通过";
				str += ResultBigTypeThree(m_Notice_List[i].color, m_Notice_List[i].smallType, m_Notice_List[i].content);
				m_NoticePromptDesc_list.Add(str);
			}
			else if(m_Notice_List[i].bigType == 4)
			{
				// For bigType 4 the color field is used twice: once through GetColorID to pick the
				// colour code, and once as the star count in the text. For example, color 5
				// produces "...升为5星".
				string colorstr = TFWordWithTableClass.GetInstance().GetColorRGB( TFWordWithTableClass.GetInstance().GetColorID( m_Notice_List[i].color ) );
				str = "玩家【"+m_Notice_List[i].playerName+"】通过【升星】将";
				str += colorstr + m_Notice_List[i].content;
				str += "[-]升为"+m_Notice_List[i].color + "星，属性大增";
				m_NoticePromptDesc_list.Add(str);
			}
		}
	}
	
	/// <summary>
	/// The label is taken from m_TwoSmallType[smalltype-1] and the grade letter from
	/// m_Gride_list[color-1]. Both indices must be in range (smalltype 1..5, color 1..7), or the
	/// list indexer throws ArgumentOutOfRangeException.
	/// </summary>
	public string ResultBigTypeTwo(int color,int smalltype,string content)
	{
		string str = "";
		string colorstr = TFWordWithTableClass.GetInstance().GetColorRGB( TFWordWithTableClass.GetInstance().GetColorID( color ) );
		str = "【" + m_TwoSmallType[smalltype-1] + "】获得[-]" + colorstr + m_Gride_list[color-1] + "级[-]魔导士[-]" + colorstr + content; 
		
		return str;
	}
	
	/// <summary>
	/// smalltype must be 1..3 to index m_ThreeSmallType. color is used only to pick the colour
	/// code, so no grade letter appears in this line.
	/// </summary>
	public string ResultBigTypeThree(int color,int smalltype,string content)
	{
		string str = "";
		string colorstr = TFWordWithTableClass.GetInstance().GetColorRGB( TFWordWithTableClass.GetInstance().GetColorID( color ) );
		str = "【" + m_ThreeSmallType[smalltype-1] + "】获得" + colorstr  + content; 
		
		return str;
	}
	
	#endregion
	//-----------------------------狩猎掉落-----------------------------------
	public List<HuntRecord> m_Huntlist;
	/// <summary>
	/// Unlike the marquee notices, the hunt list is replaced on every call. Null entries are
	/// skipped, and each record starts with a stack count of 1.
	/// </summary>
	public void UpdateHuntPrompt(JsonData msglist)
	{
		m_Huntlist.Clear();
		for(int i = 0; i < msglist.Count; i ++)
		{
			if( msglist[i] != null )
			{
				HuntRecord record = new HuntRecord();
				record.huntName = msglist[i]["itemName"].ToString();
				record.huntTypeId = (int)msglist[i]["typeId"];
				record.quality = (int)msglist[i]["color"];
				record.playerName = msglist[i]["name"].ToString();
				record.stackCount = 1;
				
				m_Huntlist.Add(record);
				
			}
		}
	}
	//------------------------------------------------------------------------
	//升级提示
	public List<GrowthData> m_GrowthList;
	/// <summary>
	/// Static gate for the level-up popup. JudgePlayerGrade does nothing while this is false, and
	/// OtherPlayerGride sets it to true.
	/// </summary>
	public static bool isPlayerGride = false;
	/// <summary>
	/// Static flag that marks whether the first player update has set the baseline level.
	/// </summary>
	private static bool isFirstGame = false;
	
	#region 竞技场PK提示
	public List<string> m_PkFightPrompt_List;
	List<string> m_PKDesc_list;
	/// <summary>
	/// Rebuilds the arena prompt list from scratch. Type 1 and type 2 get their own tier labels,
	/// and every other type falls through to the third label.
	/// </summary>
	public void UpdatePKPrompt(JsonData json)
	{
		m_PkFightPrompt_List.Clear();
		string str = string.Empty;
		int type = 0;
		int winNumber = 0;
		for(int i = 0; i < json.Count; i ++)
		{
			str = "【[EEC900]" + json[i]["playerName"] + "[-]】在【[00FF7F]";
			type = (int)json[i]["type"];
			if(type == 1)
				str += "初";
			else if(type == 2)
				str += "中";
			else
				str += "高";
			
			winNumber = (int)json[i]["continueWinTime"];
			
			str += "级竞技场[-]】连胜【[EEC900]";
			// A streak below 3 matches no range. The line is still added, but it ends after the
			// opening bracket, with no count and no phrase. For example, 25 wins falls in 21–30
			// and appends PkDesc(2).
			if(winNumber >= 3  && winNumber <= 10)
			{
				str += winNumber + "[-]】" + PkDesc(0);
			}
			else if(winNumber >=11 && winNumber <= 20)
			{
				str += winNumber + "[-]】" + PkDesc(1);
			}
			else if(winNumber >=21 && winNumber <= 30)
			{
				str += winNumber + "[-]】" + PkDesc(2);
			}
			else if(winNumber >=31 && winNumber <= 40)
			{
				str += winNumber + "[-]】" + PkDesc(3);
			}
			else if(winNumber >=41 && winNumber <= 50)
			{
				str += winNumber + "[-]】" + PkDesc(4);
			}
			else if(winNumber >=51 && winNumber <= 60)
			{
				str += winNumber + "[-]】" + PkDesc(5);
			}
			else if(winNumber >=61 && winNumber <= 70)
			{
				str += winNumber + "[-]】" + PkDesc(6);
			}
			else if(winNumber >=71 && winNumber <= 80)
			{
				str += winNumber + "[-]】" + PkDesc(7);
			}
			else if(winNumber >=81 && winNumber <= 90)
			{
				str += winNumber + "[-]】" + PkDesc(8);
			}
			else if(winNumber >= 91)
			{
				str += winNumber + "[-]】" + PkDesc(9);
			}
			m_PkFightPrompt_List.Add(str);
		}
	}
	
	/// <summary>
	/// Returns the phrase at index number, or an empty string when number is negative or past the
	/// end of the list.
	/// </summary>
	private string PkDesc(int number)
	{
		for(int i = 0; i < m_PKDesc_list.Count; i ++)
		{
			if(number == i)
			{
				return m_PKDesc_list[i];
			}
		}
		return string.Empty;
	}
	
	#endregion
	
	//	主角信息
	#region 英雄数据 
	public HeroData UpdateHeroData(JsonData json)
	{
		// A null payload returns null before any field is read.
		if(json == null)
			return null;
		
		HeroData hero = new HeroData();
		hero.tableId = TFJSONDataType.GetInstance.JsonToInt( json["tableId"].ToString() );
		hero.curExp = TFJSONDataType.GetInstance.JsonToInt(json["curExp"].ToString());
		hero.curLevel = TFJSONDataType.GetInstance.JsonToInt(json["curLevel"].ToString());
		hero.vocation = TFJSONDataType.GetInstance.JsonToInt(json["vocation"].ToString());
		hero.vocationLevel = TFJSONDataType.GetInstance.JsonToInt(json["vocationLevel"].ToString());
		hero.atk = TFJSONDataType.GetInstance.JsonToInt(json["atk"].ToString());
		hero.atkSpeed = TFJSONDataType.GetInstance.JsonToInt(json["atkSpeed"].ToString());
		hero.range = TFJSONDataType.GetInstance.JsonToInt(json["range"].ToString());
		hero.star = TFJSONDataType.GetInstance.JsonToInt(json["star"].ToString());
		hero.color = TFJSONDataType.GetInstance.JsonToInt(json["color"].ToString());
		hero.serverID = TFJSONDataType.GetInstance.JsonToInt(json["id"].ToString());
		hero.ownerTowerId = json["ownerTowerId"].ToString();
		
		hero.Hp = TFJSONDataType.GetInstance.JsonToInt(json["hp"].ToString());
		
		// Equipment slots are keyed 1–6 in the fixed order weapon, armet, plastron, bracer, shoes,
		// jewelry. Each value is the server's value for that slot.
		hero.equipType_List = new Dictionary<int, int>();
		int type = TFJSONDataType.GetInstance.JsonToInt(json["weapon"].ToString());
		hero.equipType_List.Add(1, type);
		type = TFJSONDataType.GetInstance.JsonToInt(json["armet"].ToString());
		hero.equipType_List.Add(2, type);
		type = TFJSONDataType.GetInstance.JsonToInt(json["plastron"].ToString());
		hero.equipType_List.Add(3, type);
		type = TFJSONDataType.GetInstance.JsonToInt(json["bracer"].ToString());
		hero.equipType_List.Add(4, type);
		type = TFJSONDataType.GetInstance.JsonToInt(json["shoes"].ToString());
		hero.equipType_List.Add(5, type);
		type = TFJSONDataType.GetInstance.JsonToInt(json["jewelry"].ToString());
		hero.equipType_List.Add(6, type);
		
		hero.levelMoney = StoreXMLDataManage.GetInstance.GetTrainMoneyData(hero.curLevel);
		HeroXmlData heroxml = StoreXMLDataManage.GetInstance.GetHeroIdData(hero.tableId);
		// The name, icons, PK skill and pkPower are filled only when the table has an entry for
		// tableId. Otherwise they keep their defaults.
		if(heroxml != null)
		{
			hero.heroName = heroxml.heroName;
			hero.headIconID = heroxml.headIconID;
			hero.itemIconId = heroxml.itemIcon;
			hero.pkSkillId1 = heroxml.pkSkillId1;
			hero.pkPower = StoreXMLDataManage.GetInstance.PKSkillPower(hero.atk + hero.eqAtkValue, hero.Hp + hero.eqHpValue, hero.pkSkillId1);
		}
		// The returned object is whatever HeroEquipValuePrefect gives back, so callers must use
		// this return value rather than any earlier reference.
		hero = HeroDataManage.GetInstance.HeroEquipValuePrefect(hero);
		return hero;
	}
	#endregion
	
	#region 道具信息
	/// <summary>
	/// Returns null for a null payload. Otherwise it copies the server fields into a new PropData
	/// and enriches it from the XML tables.
	/// </summary>
	public PropData UpdatePropData(JsonData json)
	{
		if(json == null)
			return null;
		
		PropData Prop = new PropData();
		Prop.propTypeID = TFJSONDataType.GetInstance.JsonToInt(json["type"].ToString());
		Prop.propServerID = TFJSONDataType.GetInstance.JsonToInt(json["id"].ToString());
		Prop.propLevel = TFJSONDataType.GetInstance.JsonToInt(json["level"].ToString());
		
		Prop.propName = json["name"].ToString();
		Prop.propID = TFJSONDataType.GetInstance.JsonToInt(json["propId"].ToString());
		Prop.propStar = TFJSONDataType.GetInstance.JsonToInt(json["star"].ToString());
		Prop.propQuality = TFJSONDataType.GetInstance.JsonToInt(json["quality"].ToString());
		Prop.propStackCount = TFJSONDataType.GetInstance.JsonToInt(json["stackCount"].ToString());
		Prop.propBindType = TFJSONDataType.GetInstance.JsonToInt(json["bindType"].ToString());
		Prop.propPrice = TFJSONDataType.GetInstance.JsonToInt(json["price"].ToString());
		Prop.propPart = TFJSONDataType.GetInstance.JsonToInt(json["part"].ToString());
		Prop.propOwnerHeroId = TFJSONDataType.GetInstance.JsonToInt(json["ownerHeroId"].ToString());
		Prop.propUseLevel = TFJSONDataType.GetInstance.JsonToInt(json["useLevel"].ToString());
		Prop.propVacation = json["vacation"].ToString();
		Prop.propItemID = TFJSONDataType.GetInstance.JsonToInt(json["itemIcon"].ToString());
		Prop.propCurChip = TFJSONDataType.GetInstance.JsonToInt(json["curChip"].ToString());
		// For type 31 the use level from the equipment table replaces the server value, but only
		// when the table has an entry for propID.
		if(Prop.propTypeID == 31)
		{
			EquipXmlData eqipXmldata = StoreXMLDataManage.GetInstance.GetEquipDataById(Prop.propID);
			if(eqipXmldata != null)
				Prop.propUseLevel = eqipXmldata.useLavel;
		}
		
		Prop.isRandom = StoreXMLDataManage.GetInstance.GetCompoundType(Prop.propID);
		Prop.propIntroduce = StoreXMLDataManage.GetInstance.GetChipDebrisData(Prop.propID);
		Prop.prop_List = new List<Attribute>();
		if(Prop.propTypeID ==31)
		{
			// properString is split on '|' into segments and each segment on ','. Segment "a,b,c"
			// becomes an attribute of type a, basic b and ratio c. For example, "1,120,5|4,300,0"
			// gives two attributes, and a segment with fewer than three parts is skipped. A part
			// that is not an integer makes int.Parse throw.
			string str = json["properString"].ToString();
			List<string> prop_Type = TWFunctionClass.StrInterception(str,'|');
			for(int i = 0; i < prop_Type.Count; i ++)
			{
				List<string> strid = TWFunctionClass.StrInterception(prop_Type[i],',');
				Attribute attr = new Attribute(); 
				if(strid.Count < 3)
					continue;
				
				for(int j = 0; j < strid.Count; j ++)
				{
					attr = AttributeValue(int.Parse(strid[1]), int.Parse(strid[2]), int.Parse(strid[0]));
					break;
				}
				Prop.prop_List.Add(attr);
			}	
			// The parsed list is replaced by whatever StorAttribute returns for it.
			Prop.prop_List = StoreXMLDataManage.GetInstance.StorAttribute( Prop.prop_List );
		}
			
		return Prop;
	}
	
	//碎片与装备合成判定
	public bool Prepared(bool isRandom, int propType, int propID)
	{
		// A non-random type 41 item is resolved through its compoundId to the equipment it builds
		// into. When isRandom is true, a type 41 item fails both branches and returns false.
		if(!isRandom && propType == 41)//装备碎片
		{
			DebrisXmlData debrisXml = StoreXMLDataManage.GetInstance.GetChipDebrisCompoundId(propID);
			if(debrisXml != null)
			{
				EquipXmlData equipXml = StoreXMLDataManage.GetInstance.GetEquipDataById(int.Parse(debrisXml.compoundId));
				if( equipXml != null)
				{
					// An item counts as upgradable only when the target equipment has an upgrade
					// id or a star value above zero.
					if(equipXml.upId > 0 || equipXml.star > 0)
						return true;
				}
			}
		}	
		else if(propType == 31)//装备
		{
			EquipXmlData equipXml = StoreXMLDataManage.GetInstance.GetEquipDataById(propID);
			if(equipXml == null)
			{
				return false;
			}
			if( equipXml.upId > 0 || equipXml.star > 0)
				return true;
		}	
		return false;
	}
	
	//普通道具信息
	public List<Attribute> PropAttribute(int propid)
	{
		List<Attribute> attr = new List<Attribute>();
		// Reads the equipment XML before every lookup, so this method does not depend on the table
		// being loaded beforehand.
		ReadXML.GetInstance().ReadEquipXML();
		EquipXmlData equipData = StoreXMLDataManage.GetInstance.GetEquipDataById(propid);
		if(equipData == null)
			return attr;
		
		Attribute type = new Attribute();
		// equipData.attribute is a ':'-separated list of attribute type codes 1–4. Each code
		// builds an Attribute from the matching pair of equipment fields. For example, "1:4"
		// yields attack and Hp entries.
		List<string> strType = TWFunctionClass.StrInterception(equipData.attribute,':');
		
		for(int i = 0; i < strType.Count; i ++)
		{
			switch(int.Parse(strType[i]))
			{
			case 1:
			type = AttributeValue(equipData.attack,equipData.attackArg,1);
				break;
			case 2:
				type = AttributeValue(equipData.speed,equipData.speedArg,2);
				break;
			case 3:
				type = AttributeValue(equipData.rang,equipData.rangArg,3);
				break;
			case 4:
				type = AttributeValue(equipData.Hp,equipData.HpArg,4);
				break;
			default:
				break;
			}
			attr.Add(type);
		}
		return attr;
	}
	
	/// <summary>
	/// Copies the three values into a new Attribute. Note the argument order: basic first, ratio
	/// second, type last.
	/// </summary>
	public Attribute AttributeValue(int basic, int ration, int type)
	{
		Attribute attr = new Attribute();
		attr.type = type;
		attr.basic = basic;
		attr.ratio = ration;
		
		return attr;
	}
	#endregion
	
	#region 更新玩家可升级的情况


	//判断str是否能转为整型
	public bool IsUpqualifled( string str)
	{
		// Only the characters are checked: an empty string returns true, a sign makes it false,
		// and a long run of digits passes even if it would not fit an int. A null argument throws
		// on Length.
		for(int i = 0; i < str.Length; i ++)
		{
			if( str[i] > '9' || str[i] < '0')
			{
				return false;
			}
		}
		return true;
	}
	#endregion
	
	#region 玩家信息
	//玩家数据更新
	public void PlayerDataUpdate(JsonData jspalyer)
	{
		// Diamond is parsed from its text form, while most other numeric fields are cast directly
		// from the JsonData. Those casts need the JSON value to hold an integer.
		HeroDataManage.GetInstance.playerBasicData.diamond = int.Parse(jspalyer["diamond"].ToString());
		HeroDataManage.GetInstance.playerBasicData.exp = (int)jspalyer["exp"];
		HeroDataManage.GetInstance.playerBasicData.expLoit = (int)jspalyer["exploit"];
		HeroDataManage.GetInstance.playerBasicData.gold = (int)jspalyer["gold"];
		HeroDataManage.GetInstance.playerBasicData.imgid = jspalyer["imgId"].ToString();
		HeroDataManage.GetInstance.playerBasicData.lastLoginTime = jspalyer["lastLoginTime"].ToString();
		HeroDataManage.GetInstance.playerBasicData.level = (int)jspalyer["level"];
		HeroDataManage.GetInstance.playerBasicData.loginNumOfDays = jspalyer["loginNumOfDays"].ToString();
		HeroDataManage.GetInstance.playerBasicData.nickName = jspalyer["nickName"].ToString();
		HeroDataManage.GetInstance.playerBasicData.rechargeDiamond = (int)jspalyer["rechargeDiamond"];
		HeroDataManage.GetInstance.playerBasicData.rechargeRMB = jspalyer["rechargeRMB"].ToString();
		HeroDataManage.GetInstance.playerBasicData.regTime = jspalyer["regTime"].ToString();
		HeroDataManage.GetInstance.playerBasicData.rewarDate = jspalyer["rewardDate"].ToString();
		HeroDataManage.GetInstance.playerBasicData.sex = jspalyer["sex"].ToString();
		HeroDataManage.GetInstance.playerBasicData.playerId = (int)jspalyer["id"];
		
		// The first update only records the current level as the baseline, so the initial login
		// cannot trigger a level-up popup.
		if(!isFirstGame)
		{
			nowPlayerLevel = HeroDataManage.GetInstance.playerBasicData.level;
			isFirstGame = true;
		}
		JudgePlayerGrade();
	}
	
	/// <summary>
	/// Turns the popup gate on and immediately checks the current level against the baseline.
	/// </summary>
	public void OtherPlayerGride()
	{
		isPlayerGride = true;
		
		JudgePlayerGrade();
	}
	
	public GameObject upGradeWindow;
	/// <summary>
	/// Level last shown or accepted. JudgePlayerGrade compares the incoming level against it and
	/// then moves it up to that level.
	/// </summary>
	public static int nowPlayerLevel;
	List<NoticePrompt> m_Notice_List;
	
	public void JudgePlayerGrade()
	{
		if(!isPlayerGride)
			return;
		
		if(nowPlayerLevel < HeroDataManage.GetInstance.playerBasicData.level )
		{
			// Opens the popup only when the level has risen. For example, going from 9 to 10 sets
			// NowLevel to "9\n9\n9" and NextLevel to "10\n10\n10".
			upGradeWindow = functionClass.AddUIWindow("XX_UI/PlayUpGrade_ui","PlayerUpGrade");
			string nowLevel = nowPlayerLevel.ToString();
			nowLevel += "\n" + nowLevel + "\n" + nowLevel;
			functionClass.PathChangeLabelText(upGradeWindow.transform, "BGPanel/NowLevel", nowLevel);
			
			nowLevel = string.Empty;
			nowLevel = HeroDataManage.GetInstance.playerBasicData.level.ToString();
			nowLevel += "\n" + nowLevel + "\n" + nowLevel;
			functionClass.PathChangeLabelText(upGradeWindow.transform, "BGPanel/NextLevel", nowLevel);
			
			GameObject box_go = upGradeWindow.transform.Find("ColliderBox").gameObject;
			UIEventTrigger event_trigger = box_go.GetComponent<UIEventTrigger>();
			// A click on ColliderBox calls DestroyPlayerGrade. upGradeWindow holds only the latest
			// window, so that call removes only the latest one.
			EventDelegate.Add(event_trigger.onClick, DestroyPlayerGrade);
			
			// The baseline moves up to the new level, so the same level-up does not open a second
			// popup.
			nowPlayerLevel = HeroDataManage.GetInstance.playerBasicData.level;
			return;
		}
		else
		{
			nowPlayerLevel = HeroDataManage.GetInstance.playerBasicData.level;
			isPlayerGride = true;
		}
		
	}
	
	public void DestroyPlayerGrade()
	{
		// UnityEngine.Object.Destroy removes the window, and clearing the field keeps a stale
		// reference from lingering.
		Object.Destroy(upGradeWindow);
		upGradeWindow = null;
	}
	
	/// <summary>
	/// Maps one training queue entry from the server: hero id, remaining time and training id.
	/// </summary>
	public TrainingHeroQueueInfo TrainQueueUpdate(JsonData trainList)
	{
		TrainingHeroQueueInfo trainqueue = new TrainingHeroQueueInfo();
		trainqueue.heroID = TFJSONDataType.GetInstance.JsonToInt(trainList["heroId"].ToString());
		trainqueue.remainTime = TFJSONDataType.GetInstance.JsonToInt(trainList["remainTime"].ToString());
		trainqueue.trainID = TFJSONDataType.GetInstance.JsonToInt(trainList["trainId"].ToString());
		
		return trainqueue;
	}
	
	public void UpdatePlayerInfo(JsonData jspalyer)
	{
		// The local player record is updated first, and then the main scene refreshes its display
		// from that record.
		PlayerDataUpdate(jspalyer);
		MainSceneOperation.Instance.UpdatePlayerInfo();
	}
	
	public void UpdateDiamond(int diamond)
	{
		// A negative value is ignored and leaves the stored diamond count unchanged. Zero is
		// accepted and shown.
		if(diamond > -1)
		{
			HeroDataManage.GetInstance.playerBasicData.diamond = diamond;
			MainSceneOperation.Instance.UpdateDimonde();
		}
	}
	#endregion
	
	#region  在线活动
	/// <summary>
	/// Builds the client-side status of one activity. hasReceive is kept as text, while
	/// receiveStatus is cast to int.
	/// </summary>
	public ActivityList JsonActivity(JsonData root)
	{
		ActivityList activity = new ActivityList();
		activity.activityType = (int)root["activityType"];
		activity.duration = (int)root["duration"];
		activity.hasArrive = (int)root["hasArrive"];
		activity.hasReceieve = root["hasReceive"].ToString();
		activity.receieveStatue = (int)root["receiveStatus"];
		return activity;
	}
	
	/// <summary>
	/// Reads the description from the "des" key and hands the config to ActivityDataManage for
	/// storage.
	/// </summary>
	public void JsonServerActivity(JsonData root)
	{
		ActivityConfigList config = new ActivityConfigList();
		config.desc = root["des"].ToString();
		config.gift = root["gift"].ToString();
		config.id = (int)root["id"];
		config.itemId = (int)root["itemId"];
		config.nameOne = root["name"].ToString();
		config.nameTwo = root["name2"].ToString();
		config.sort = (int)root["sort"];
		config.type = (int)root["type"];
		config.target = root["target"].ToString();
		ActivityDataManage.Instance.SaveActivityConfig(config);
	}
	
	/// <summary>
	/// The nested config reads its description from "desc", not "des" as JsonServerActivity does,
	/// and it does not set sort. Payloads for the two methods need different keys.
	/// </summary>
	public void JsonServerActivityRecruit(JsonData root)
	{
		ActivityRecruitConfigList recruit = new ActivityRecruitConfigList();
		recruit.coin = (int)root["coin"];                           
		recruit.gainGift = (int)root["gainGift"];                
		recruit.heroId = (int)root["heroId"];                    
		recruit.probability = (int)root["probability"];          
		recruit.target = root["target"].ToString();
		recruit.activityConfig = new ActivityConfigList();
		recruit.activityConfig.gift = root["gift"].ToString();
		recruit.activityConfig.id = (int)root["id"];
		recruit.activityConfig.itemId = (int)root["itemId"];
		recruit.activityConfig.nameOne = root["name"].ToString();
		recruit.activityConfig.nameTwo = root["name2"].ToString();
		recruit.activityConfig.type = (int)root["type"];
		recruit.activityConfig.desc = root["desc"].ToString();
		ActivityDataManage.Instance.SaveActivityRecruitConfig(recruit);
	}
	
	
	/// <summary>
	/// The receive status comes from "heroGiftReceiveStatus", which is a different key from the one
	/// used by JsonActivity.
	/// </summary>
	public RecruitList JsonRecruitList(JsonData root)
	{
		RecruitList recruit = new RecruitList();
		recruit.id = (int)root["id"];
		recruit.type = (int)root["type"];
		recruit.duration = (int)root["duration"];
		recruit.hasArrive = (int)root["hasArrive"];
		recruit.receieveStatus = (int)root["heroGiftReceiveStatus"];
		recruit.hasReceieve = root["hasReceive"].ToString();
		return recruit;
	}
	
	public static string midReceieve = "N";
	public static string nightReceive = "N";
	public static int catHasRecNumber = 0;
	
	/// <summary>
	/// Starts at 3 until a flicker entry of type 6 overwrites it with that entry's status.
	/// </summary>
	public static int GrowthReceState = 3;
	public static int monthReceState = 0;
	
	//免费抽奖时间的提示
	public static int magicPrompt = 3;
	
	/// <summary>
	/// Every non-null entry is saved through ServerDataManage. Types 6 and 7 are also mirrored into
	/// the static GrowthReceState and monthReceState fields.
	/// </summary>
	public void JsonUpdatePtompt(JsonData flickerList)
	{
		for(int i = 0 ; i < flickerList.Count; i ++)
		{
			if(flickerList[i] != null)
			{
				FlickerList flicker = new FlickerList();
				flicker.type = (int)flickerList[i]["type"];
				flicker.status = (int)flickerList[i]["status"];
				ServerDataManage.Instance.SaveFlickerData(flicker);
				if(flicker.type == 6)
				{
					ChangeServerData.GrowthReceState = flicker.status;
				}
				else if(flicker.type == 7)
				{
					ChangeServerData.monthReceState = flicker.status;
				}
			}
		}
	}
	#endregion
}
