/*
 * Keeps an in-memory list of the player's heroes, keyed by serverID, in a lazily created
 * singleton, along with training-queue records, per-hero config values and XML attribute lists.
 * Equipment bonuses are read from PropDataManage's bag, turned into four stat values by
 * AttributeValueBack, and written onto a stored HeroData; UpdateHeroEquipValue also pushes the
 * hero to TFGameManager. StorHeroData sorts the list in place with three bubble passes that must
 * run in their fixed order. Lookups scan linearly and return the first match or null.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
/// <summary>
/// A per-hero record; the eq* fields hold equipment bonuses and are filled separately from atk,
/// atkSpeed, range and Hp.
/// </summary>
[System.Serializable]
public class HeroData {
	 /**
     * 英雄表ID
     */
    public int tableId;
    /**
     * 英雄头像ID
     */
    public int headIconID;
    /**
     * 英雄形象ID
     */
    public int itemIconId;
    /**
     * 英雄名称
     */
    public string heroName;
    /**
     * 英雄当前经验
     */
    public int curExp;
    /**
     * 英雄当前等级
     */
    public int curLevel;
    /**
     * 英雄职业   1 近战，2 远程，3 坦克
     */
    public int vocation;
    /**
     * 英雄指定职业格子数量
     */
    public int vocationLevel;
    /**
     * 英雄品质  1 白色，2 绿色，3 蓝色，4  紫色，5  金色
     */
    public int color;
    /**
     * 英雄星级
     */
    public int star;
    /**
     * 英雄唯一id
     */
    public int serverID;
    /**
     * 英雄所属buff的唯一Id
     */
    public string ownerTowerId;
    /**
     * 英雄pk战力值
     */
    public float pkPower;
    /**
     * 英雄pk 技能1
     */
    public int pkSkillId1;
    /**
     * 英雄装备列表
     */
    public Dictionary<int,int> equipType_List;
    /**
     * 攻击力
     */
    public int atk;
    /**
     * 攻速
     */
    public int atkSpeed;
    /**
     * 攻击范围
     */
    public int range;
    /**
     * 生命值
     */
    public int Hp;
    /// <summary>
    /// 英雄装备上的数据
    /// </summary>
    public int eqAtkValue;
    /// <summary>
    /// Set only from AttributeValueBack's result, so they stay 0 until an equipment refresh runs
    /// for this hero.
    /// </summary>
    public int eqAtkSpeedValue;
    public int eqRangValue;
    public int eqHpValue;
    /// <summary>
    /// 英雄训练等级
    /// </summary>
    public TrainLevelMoney levelMoney;
}
/// <summary>
/// A holder for player account fields; isAutoBuy is kept as a string rather than a bool.
/// </summary>
public class PlayerBasicInfo {
    public int playerId;
    public int diamond;
    public int exp;
    public int expLoit;
    public int gold;
    public string imgid;//玩家国家地区
    public string lastLoginTime;
    public int level;
    public string loginNumOfDays;
    public string nickName;
    public int rechargeDiamond;
    public string rechargeRMB;
    public string regTime;
    public string rewarDate;
    public string sex;
    public int VIPLevel;
    public int VIPAdd;
    /***
     * 自动购买靴子 true购买， false 不购买
     * */
    public string isAutoBuy;
}
/// <summary>
/// Used by both the training list and the sealing queue; both match entries by heroID.
/// </summary>
public class TrainingHeroQueueInfo {
    public int remainTime;
    public int heroID;
    public int trainID;
}
/// <summary>
/// Holds a hero id and four stat values.
/// </summary>
public class AttributeValue {
    public int heroId;
    public int attack;
    public int speed;
    public int rang;
    public int hp;
}
public class HeroDataManage
{
    
    /// <summary>
    /// Created on the first read of GetInstance and reused afterwards.
    /// </summary>
    private static HeroDataManage instance;
    //英雄基本数据
    public List<HeroData> m_HeroData_Lsit;
	//训练中的英雄[减次数，减金币]
	public int trainSize;
    public int maxTrainNum;
    /// <summary>
    /// Holds at most one entry per heroID, because SaveHeroTraining skips duplicates.
    /// </summary>
    private List<TrainingHeroQueueInfo> m_HeroTraining_List;
    //英雄封印中
    public List<TrainingHeroQueueInfo> m_TrainQueue_list;
    //解析配置表数据,用的SortedDictionary是为了升序（要不衣服都穿一半）
    public SortedDictionary<int, Dictionary<string, int>> m_DictHeroArg_List;
    /// <summary>
    /// Keyed by hero table id; the first list saved for an id is kept.
    /// </summary>
    public Dictionary<int, List<Attribute>> m_HeroXmlAttribute_Dict;
    /// <summary>
    /// 玩家信息
    /// </summary>
    public PlayerBasicInfo playerBasicData;
    /**需要的勇士集合表id**/
    public List<string> m_NeedHeroExploit;

    /// <summary>
    /// Creates every collection up front, so no method here has to test them for null.
    /// </summary>
    public HeroDataManage()
    {
        playerBasicData = new PlayerBasicInfo();
        m_HeroData_Lsit = new List<HeroData>();
        m_HeroTraining_List = new List<TrainingHeroQueueInfo>();
        m_DictHeroArg_List = new SortedDictionary<int, Dictionary<string, int>>();
        m_HeroXmlAttribute_Dict = new Dictionary<int, List<Attribute>>();
        m_TrainQueue_list = new List<TrainingHeroQueueInfo>();
        m_NeedHeroExploit = new List<string>();
    }

    /// <summary>
    /// There is no lock, so the single-instance guarantee holds only when called from one thread.
    /// </summary>
    public static HeroDataManage GetInstance
    {
        get
        {
            if (instance == null)
            {
                instance = new HeroDataManage();
            }
            return instance;
        }
    }

    //保存英雄数据
    public void SaveHeroData(HeroData hero) {
		// Null is ignored, and a hero whose serverID is already stored is not added again, so the
		// first copy saved wins.
		if(hero==null) {
			return;
		}
        for (int i = 0; i < m_HeroData_Lsit.Count; i++) {
				
				if (m_HeroData_Lsit[i].serverID == hero.serverID) {
					return;
				}
			
		}
        m_HeroData_Lsit.Add(hero);
    }
	//刷新所有英雄装备的数据
	public HeroData HeroEquipValuePrefect(HeroData hero) {
        // The bag's equipment map for this serverID decides the bonuses, not hero.equipType_List.
        Dictionary<int, int> equipType_List = PropDataManage.GetInstance.GetHidBagEquip(hero.serverID);
        CompAttributeValue attribut = AttributeValueBack(equipType_List);
		// AttributeValueBack always returns a new object, so the four eq fields are always
		// overwritten; a stat with no matching key becomes the default value.
		if(attribut!=null) {
			hero.eqAtkValue = attribut.atkValue;
			hero.eqAtkSpeedValue = attribut.atkSpeedValue;
			hero.eqRangValue = attribut.rangValue;
			hero.eqHpValue = attribut.hpValue;
		}
		return hero;
	}
	//刷新单独英雄装备的数据
	public void UpdateHeroEquipValue(int serverid) {
		// The serverid must be in the list; otherwise hero is null and the next line throws.
		HeroData hero = GetInstance.GetHeroServerIdData(serverid);
        Dictionary<int, int> equipType_List = PropDataManage.GetInstance.GetHidBagEquip(hero.serverID);
		CompAttributeValue attribut = AttributeValueBack(equipType_List);
		if(attribut!=null) {
			hero.eqAtkValue = attribut.atkValue;
			hero.eqAtkSpeedValue = attribut.atkSpeedValue;
			hero.eqRangValue = attribut.rangValue;
			hero.eqHpValue = attribut.hpValue;
		}
		
		// Runs after the stored object is updated in place, so the game manager gets the refreshed
		// values.
		TFGameManager.instance.UpdateHeroAllData(hero);
	}
    /// <summary>
    /// Maps equipment keys to stats: 1 attack, 2 attack speed, 3 range, 4 hp; other keys are
    /// ignored. For example {1:30, 4:200, 7:5} gives atk 30 and hp 200, and the other two stay at
    /// their defaults. A null map gives all defaults.
    /// </summary>
    public CompAttributeValue AttributeValueBack(Dictionary<int,int> dicequip)
    {
        CompAttributeValue compattribute = new CompAttributeValue();
        if (dicequip != null) {
            foreach(KeyValuePair<int,int> equip in dicequip){
                switch (equip.Key) {
                    case 1:
                        compattribute.atkValue = equip.Value;
                        break;
                    case 2:
                        compattribute.atkSpeedValue = equip.Value;
                        break;
                    case 3:
                        compattribute.rangValue = equip.Value;
                        break;
                    case 4:
                        compattribute.hpValue = equip.Value;
                        break;
                }
            }
        }
        return compattribute;
    }
    //删除英雄数据
    public void RemoveHeroData(int serverid)
    {
        for (int i = 0; i < m_HeroData_Lsit.Count; i++)
        {
            if (m_HeroData_Lsit[i].serverID == serverid)
            {
                // Only the first matching hero is removed; the break stops the scan.
                m_HeroData_Lsit.Remove(m_HeroData_Lsit[i]);
                break;
            }
        }
    }

    public HeroData JudgeHeroInTower(int serverid)
    {
        for (int i = 0; i < m_HeroData_Lsit.Count; i++)
        {
            if (m_HeroData_Lsit[i].serverID == serverid)
            {
                // Works on a copy, so the +12 attack (for example 50 becomes 62) never reaches the
                // stored hero's atk. The copy still shares equipType_List and levelMoney with the
                // original.
                HeroData hero = BackHeroData(m_HeroData_Lsit[i]);
                hero.atk += 12;
                return hero;//返回是否出战
            }
        }
        return null;
    }

    public void StorHeroData()
    {
        // The order matters. The quality pass groups equal colours next to each other, and each
        // later pass swaps only neighbours that tie on the earlier keys. The result is colour
        // descending, then level descending, then tableId descending.
        m_HeroData_Lsit = StorHeroQuality(m_HeroData_Lsit);
        m_HeroData_Lsit = StorHeroLevel(m_HeroData_Lsit);
        m_HeroData_Lsit = StorHeroTabel(m_HeroData_Lsit);
    }

    public void ReplaceHero(HeroData hero)
    {
        for (int i = 0; i < m_HeroData_Lsit.Count; i++)
        {
            if (m_HeroData_Lsit[i].serverID == hero.serverID)
            {
                m_HeroData_Lsit[i] = hero;
                break;
            }
        }
    }

    //获取英雄数据
    public List<HeroData> GetAllHeroData()
    {
        return m_HeroData_Lsit;
    }
    //获取服务器数据
    public List<int> GetServerIDData()
    {
        List<int> serveridlist = new List<int>();
        for (int i = 0; i < m_HeroData_Lsit.Count; i++)
        {
            serveridlist.Add(m_HeroData_Lsit[i].serverID);
        }
        return serveridlist;
    }

    /// <summary>
    /// Returns heroes of the given star, leaving out any serverID in needhero_list and the one
    /// equal to heroserverid. needhero_list must not be null once any hero matches the star.
    /// </summary>
    public List<HeroData> GetStarHeroData(int starId,List<int> needhero_list,int heroserverid)
    {
        if (m_HeroData_Lsit != null)
        {
            bool ischange;
            List<HeroData> herolist = new List<HeroData>();
            for (int i = 0; i < m_HeroData_Lsit.Count; i++)
            {
                ischange = false;
                if (starId == m_HeroData_Lsit[i].star)
                {
                    for (int j = 0; j < needhero_list.Count; j++)
                    {
                        if (needhero_list[j] == m_HeroData_Lsit[i].serverID)
                        {
                            ischange = true;
                            break;
                        }   //出战中
                    }
                    if (m_HeroData_Lsit[i].serverID == heroserverid)
                    {
                        ischange = true;
                    }
                    if (!ischange)
                    {
                        herolist.Add(m_HeroData_Lsit[i]);
                    }
                }
            }
            return herolist;
        }
        return null;
    }
    //获取英雄装备数
    public int GetHeroEquip(int serverId)
    {
        int number = 0;
        Dictionary<int, int> equip = GetHeroEquipData(serverId);
        if (equip != null)
        {
            foreach (KeyValuePair<int, int> item in equip)
            {
                // Only slots with a positive value count, so {1:5, 2:0} counts as 1.
                if (item.Value > 0)
                {
                    number++;
                }
            }
        }
        return number;
    }
    //获取英雄Id数据
    public HeroData GetHeroIdData(int heroId)
    {
        for (int i = 0; i < m_HeroData_Lsit.Count; i++)
        {
            // Several heroes can share a tableId; the first one in the current list order is
            // returned.
            if (heroId == m_HeroData_Lsit[i].tableId)
            {
                return m_HeroData_Lsit[i];
            }
        }
        return null;
    }
    //获取英雄服务器ID
    public HeroData GetHeroServerIdData(int serverid)
    {
        for (int i = 0; i < m_HeroData_Lsit.Count; i++)
        {
            if (serverid == m_HeroData_Lsit[i].serverID)
            {
                return m_HeroData_Lsit[i];
            }
        }
        return null;
    }
    //获取英雄装备数据数据
    public Dictionary<int, int> GetHeroEquipData(int serverid)
    {
        for (int i = 0; i < m_HeroData_Lsit.Count; i++)
        {
            if (m_HeroData_Lsit[i].serverID == serverid)
            {
                return m_HeroData_Lsit[i].equipType_List;
            }
        }
        return null;
    }

    /// <summary>
    /// A descending bubble sort on color that swaps entries in the passed list and returns that
    /// same list.
    /// </summary>
    public List<HeroData> StorHeroQuality(List<HeroData> herolist)
    {
        for (int i = 0; i < herolist.Count; i++)
        {
            for (int j = 0; j < herolist.Count - i - 1; j++)
            {
                if (herolist[j].color < herolist[j + 1].color)
                {
                    HeroData temp = herolist[j + 1];
                    herolist[j + 1] = herolist[j];
                    herolist[j] = temp;
                }
            }
        }
        return herolist;
    }

    public List<HeroData> StorHeroLevel(List<HeroData> herolist)
    {
        for (int i = 0; i < herolist.Count; i++)
        {
            for (int j = 0; j < herolist.Count - i - 1; j++)
            {
                // Swaps only neighbours of equal colour, so the colour order from StorHeroQuality
                // is kept.
                if ((herolist[j].color == herolist[j + 1].color) && (herolist[j].curLevel < herolist[j + 1].curLevel))
                {
                    HeroData temp = herolist[j + 1];
                    herolist[j + 1] = herolist[j];
                    herolist[j] = temp;
                }
            }
        }
        return herolist;
    }

    public List<HeroData> StorHeroTabel(List<HeroData> herolist)
    {
        for (int i = 0; i < herolist.Count; i++)
        {
            for (int j = 0; j < herolist.Count - i - 1; j++)
            {
                // Swaps only when colour and level both tie, putting the higher tableId first.
                if ((herolist[j].color == herolist[j + 1].color) && (herolist[j].curLevel == herolist[j + 1].curLevel)
                    && (herolist[j].tableId < herolist[j + 1].tableId))
                {
                    HeroData temp = herolist[j + 1];
                    herolist[j + 1] = herolist[j];
                    herolist[j] = temp;
                }
            }
        }
        return herolist;
    }
	
	/// <summary>
	/// 勇士训练中数据
	/// </summary>
	public void SaveHeroTraining(TrainingHeroQueueInfo info) {
		for (int i = 0; i < m_HeroTraining_List.Count; i++) {	
			if (m_HeroTraining_List[i].heroID == info.heroID) {
				return;
			}			
		}
		// Stores a new copy of the entry, so later changes to the caller's info object do not
		// affect the list.
		TrainingHeroQueueInfo hero = new TrainingHeroQueueInfo();
		hero.heroID = info.heroID;
		hero.remainTime = info.remainTime;
		hero.trainID = info.trainID;
        m_HeroTraining_List.Add(hero);
	}
	
	public List<TrainingHeroQueueInfo> GetAllTrainingData() {
		return m_HeroTraining_List;
	}
	
	/// <summary>
	/// 判断英雄是否处于训练状态
	/// </summary>
	/// <param name="iconID"></param>
	/// <returns></returns>
	public bool IsTrainingHero(int iconID) {
		// The parameter is matched against heroID; an empty list returns false straight away.
		if(m_HeroTraining_List.Count==0) {
			return false;
		}
		for (int i = 0; i < m_HeroTraining_List.Count; i++) {
			if (m_HeroTraining_List[i].heroID == iconID) {
				return true;
			}
		}
		return false;
	}
	
	public void RemoveTrainingHero(int iconID) {
		if(m_HeroTraining_List.Count!=0) {
			for (int i = 0; i < m_HeroTraining_List.Count; i++) {
				if (m_HeroTraining_List[i].heroID == iconID) {
					// Removes only the first entry with this heroID; entries with other ids stay.
					m_HeroTraining_List.Remove(m_HeroTraining_List[i]);
					break;
				}
			}
		}
	}
	
	public void ClearTrainingQueue() { 
		m_HeroTraining_List.Clear();
	}
	
	
	/// <summary>
	/// 英雄封印队列
	/// </summary>
	/// <param name="serverid"></param>
	public void UpdateTrainQueue(int serverid)
	{
		// Removes the first sealing-queue entry whose heroID equals serverid and does nothing if
		// there is none.
		for (int i = 0; i < m_TrainQueue_list.Count; i++) {
			if (m_TrainQueue_list[i].heroID == serverid) {
				m_TrainQueue_list.Remove(m_TrainQueue_list[i]);
				return ;
			}
		}
	}
	
	//更新英雄的灯塔值
	public void StateTwoer(int serverId,string tower) {
		for (int i = 0; i < m_HeroData_Lsit.Count; i++)
        {
            if (m_HeroData_Lsit[i].serverID == serverId)
            {
				// Updates the stored object in place, so any copies already made by BackHeroData
				// keep the old value.
				m_HeroData_Lsit[i].ownerTowerId = tower;
				return;
			}
		}
	}
	
	/// <summary>
	/// 保存英雄从表配置数据
	/// </summary>
	/// <param name="heroid"></param>
	/// <param name="key"></param>
	/// <param name="value"></param>
	public void SaveHeroArg(int heroid, string key, int value) {
		// The inner map is created on the first key for a hero.
		if (!m_DictHeroArg_List.ContainsKey(heroid)) {
			Dictionary<string, int> dictArg = new Dictionary<string, int>();
			m_DictHeroArg_List.Add(heroid,dictArg);
		}
		// Dictionary.Add throws if the same key is saved twice for one hero, so each config field
		// may be stored once per hero.
		m_DictHeroArg_List[heroid].Add(key, value);
	}
	/**
	 * 获取英雄二级数据(攻击力、攻速、血量等等、顺序很重要不能乱)
	 * 取值顺序和解析配置表的字段有关
	 * */
	public int GetHeroArgByKey(int heroid,int num) {
		//使用sortedDictionary的优势，遍历比较快，本来是乱的还可以从小到大来排序
		foreach(KeyValuePair<int, Dictionary<string, int>> pair in m_DictHeroArg_List) {
			// Scans every outer entry instead of looking up the key; the outer sort order does not
			// change the result.
			if(pair.Key == heroid) {
				int i=0;
				// num is a position in the inner Dictionary's enumeration, which the code treats
				// as the order SaveHeroArg added the keys. For example, adding atk=10 and then
				// speed=5 makes num 1 return 5. A missing hero or an out-of-range num falls
				// through to -1.
				foreach(KeyValuePair<string, int> pp in pair.Value) {
					if(i == num) {
						return pp.Value;
					}
					i++;
				}
			}
		}
		return -1;
	}
	
	//保存英雄的属性，攻击、血量等直接来源比如 fire_increaseValue	也是英雄的初始值
	public void SaveHeroXmlAttributeData(int heroid,List<Attribute> attribut) {
		// The list is passed through StoreXMLDataManage.StorAttribute before it is stored.
		List<Attribute> tattribut = StoreXMLDataManage.GetInstance.StorAttribute(attribut);
		// A later save for an id that is already stored is dropped without notice.
		if(!m_HeroXmlAttribute_Dict.ContainsKey(heroid)) {
			m_HeroXmlAttribute_Dict.Add(heroid,tattribut);
		}
	}
	public List<Attribute> GetHeroXmlAttribute(int tabelid) {
		// A linear scan that returns null when the table id was never saved.
		foreach(KeyValuePair<int,List<Attribute>> kv in m_HeroXmlAttribute_Dict) {
			if(kv.Key == tabelid) {
				return kv.Value;
			}
		}
		return null;
	}

    /// <summary>
    /// A shallow copy: scalar fields are copied, but equipType_List and levelMoney end up pointing
    /// to the source hero's objects.
    /// </summary>
    public HeroData BackHeroData(HeroData hero)
    {
        HeroData heros = new HeroData();
        heros.tableId = hero.tableId;
        heros.headIconID = hero.headIconID;
        heros.itemIconId = hero.itemIconId;
        heros.heroName = hero.heroName;
        heros.curExp = hero.curExp;
        heros.curLevel = hero.curLevel;
        heros.vocation = hero.vocation;
        heros.vocationLevel = hero.vocationLevel;
        heros.color = hero.color;
        heros.star = hero.star;
        heros.serverID = hero.serverID;
        heros.ownerTowerId = hero.ownerTowerId;
        heros.pkPower = hero.pkPower;
        heros.pkSkillId1 = hero.pkSkillId1;
        heros.equipType_List=new Dictionary<int,int>();
        // This assignment replaces the new dictionary created on the line above, so the copy and
        // the original share one equipment map.
        heros.equipType_List = hero.equipType_List;
        heros.atk = hero.atk;
        heros.atkSpeed = hero.atkSpeed;
        heros.range = hero.range;
        heros.Hp = hero.Hp;
        heros.eqAtkValue = hero.eqAtkValue;
        heros.eqAtkSpeedValue = hero.eqAtkSpeedValue;
        heros.eqRangValue = hero.eqRangValue;
        heros.eqHpValue = hero.eqHpValue;
        heros.levelMoney = new TrainLevelMoney();
        // Likewise replaces the new TrainLevelMoney with the source's own instance.
        heros.levelMoney = hero.levelMoney;
        return heros;
    }
}
