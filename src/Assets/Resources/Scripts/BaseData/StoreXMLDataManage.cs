/*
 * Holds the game's static table data in memory as one lazily created shared instance: loader code
 * calls the Save methods to append rows to per-table lists, and gameplay and UI code later calls
 * the Get methods to look rows up. Most lookups scan their list from the start and return the
 * first row whose key matches, so with duplicate keys the earliest saved row wins and a miss gives
 * null (or -1, 0 or an empty list where noted). GetXmlTotalData ties several tables together,
 * choosing the hero, consumable, gift bag, equipment or debris table by a numeric type and
 * flattening the row into a PropData. The VIP and PK skill lookups read rows from TFGameManager's
 * loaded XML data instead of from Save calls, and the VIP lookup also reads the player's current
 * VIP level from HeroDataManage. Lookups only see rows saved before they run.
 */
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;

public class StoreXMLDataManage
{
    /// <summary>
    /// Backing field for GetInstance; it stays null until the first access creates the object.
    /// </summary>
    static StoreXMLDataManage instance;

    //N卡牌数据列
    List<HeroXmlData> m_HeroXml_List;

    //N玩家等级上限表
    private List<PlayerXmlData> m_PlayerXml_List;

    //N碎片合成数据表
    private List<DebrisXmlData> m_DebrisxXml_List;

    //N消耗品
    private List<ConsumingXmlData> m_ConsumingXml_List;

    //N装备的数据表
    public List<EquipXmlData> m_EquipXml_List;

    //N礼包的数据表
    List<GitfBagXmlData> m_GitfBagXml_List;

    //N卡牌等级数据表
    private List<HeroLevelXmlData> m_HeroLevelXml_List;

    //VIP数据表
    private List<VIPLimitXMLDdata> m_VIPLimitXML_List;

    //N碎片合成的数据表
    private List<HuntXmlData> m_HuntXml_List;

    //N签到数据表
    private List<SignInXmlData> m_SignInXml_List;

    //N日常任务数据表
    private List<DayTaskXmlData> m_DayTaskXml_List;

    //N日常任务奖励数据表
    private List<SignInXmlData> m_DayTaskReward_List;

    //N所有任务的奖励
    private List<GeneralTaskXmlData> m_GeneralTaskXml_List;

    //N副本任务的奖励
    private List<PointForXmlData> m_PointForXml_List;

    //X训练所需要的金钱 s为等级区间 x为金币
    private List<TrainLevelMoney> m_LevelMoney_List;

    //N竞技排名数据
    public List<PKFightXmlData> m_PKFightXmlData_List;

    //C元神xml表
    public List<SoulXmlData> m_SoulXmlData_List;

    //C压缩后的元神战斗力表
    public Dictionary<int, List<float>> dic_SoulFightValue;

    public static StoreXMLDataManage GetInstance
    {
        get
        {
            // The first access creates the instance and every later access returns that same
            // object, so all callers share one set of tables.
            if (instance == null)
            {
                instance = new StoreXMLDataManage();
            }

            return instance;
        }
    }

    /// <summary>
    /// Private so that GetInstance is the only way to obtain an instance; every collection starts
    /// empty here, including the PK exchange dictionary declared further down, so Save methods
    /// never meet a null collection.
    /// </summary>
    private StoreXMLDataManage()
    {
        m_PlayerXml_List = new List<PlayerXmlData>();
        m_HeroXml_List = new List<HeroXmlData>();
        m_DebrisxXml_List = new List<DebrisXmlData>();
        m_ConsumingXml_List = new List<ConsumingXmlData>();
        m_EquipXml_List = new List<EquipXmlData>();
        m_GitfBagXml_List = new List<GitfBagXmlData>();
        m_HeroLevelXml_List = new List<HeroLevelXmlData>();
        m_VIPLimitXML_List = new List<VIPLimitXMLDdata>();
        m_HuntXml_List = new List<HuntXmlData>();
        m_SignInXml_List = new List<SignInXmlData>();
        m_DayTaskXml_List = new List<DayTaskXmlData>();
        m_DayTaskReward_List = new List<SignInXmlData>();
        m_GeneralTaskXml_List = new List<GeneralTaskXmlData>();
        m_PointForXml_List = new List<PointForXmlData>();
        m_LevelMoney_List = new List<TrainLevelMoney>();
        m_PKFightXmlData_List = new List<PKFightXmlData>();
        m_SoulXmlData_List = new List<SoulXmlData>();
        dic_SoulFightValue = new Dictionary<int, List<float>>();
        sort_PkExchange_List = new SortedDictionary<int, List<PkExchange>>();
    }

    #region 保存卡牌数据

    public void SaveHeroXmlData(HeroXmlData xmlData)
    {
        // Appends without checking for an existing heroId; the lookups below return the first
        // match.
        m_HeroXml_List.Add(xmlData);
    }
    /// <summary>
    /// 根据卡牌ID获取卡牌的类型
    /// </summary>
    /// <param name="heroID"></param>
    /// <returns></returns>
    public HeroXmlData GetHeroIdData(int heroID)
    {
        // Linear scan by heroId; with duplicate ids the first saved row is returned, and an
        // unknown id gives null, as do the name and description lookups below.
        for (int i = 0; i < m_HeroXml_List.Count; i++)
        {
            if (m_HeroXml_List[i].heroId == heroID)
            {
                return m_HeroXml_List[i];
            }
        }

        return null;
    }
    /// <summary>
    /// 根据卡牌ID获取卡牌的名字
    /// </summary>
    /// <param name="heroID"></param>
    /// <returns></returns>
    public string GetHeroName(int heroID)
    {
        for (int i = 0; i < m_HeroXml_List.Count; i++)
        {
            if (m_HeroXml_List[i].heroId == heroID)
            {
                return m_HeroXml_List[i].heroName;
            }
        }
        return null;
    }

    /// <summary>
    /// 根据卡牌ID获取卡牌的描述
    /// </summary>
    /// <param name="heroID"></param>
    /// <returns></returns>
    public string GetHeroDesc(int heroID)
    {
        for (int i = 0; i < m_HeroXml_List.Count; i++)
        {
            if (m_HeroXml_List[i].heroId == heroID)
            {
                return m_HeroXml_List[i].heroDesc;
            }
        }
        return null;
    }
    #endregion

    #region 等级上限
    public void SavePlayerLimitXML(PlayerXmlData data)
    {
        m_PlayerXml_List.Add(data);
    }

    /// <summary>
    /// 根据主角当前等级获取XML表中对应等级的名字和策划表ID
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    public PlayerXmlData GetPlayerDataByHeroLevel(int level)
    {
        // Matches the exact level only; a level with no row gives null rather than the nearest
        // lower row.
        for (int i = 0; i < m_PlayerXml_List.Count; i++)
        {
            if (m_PlayerXml_List[i].heroLevel == level)
            {
                return m_PlayerXml_List[i];
            }
        }

        return null;
    }

    #endregion


    #region 碎片/宝石

    public void SaveDebrisXmlData(DebrisXmlData xmlData)
    {
        m_DebrisxXml_List.Add(xmlData);
    }
    /// <summary>
    /// 获取碎片的合成途径
    /// </summary>
    /// <returns></returns>
    public string GetChipDebrisData(int id)
    {
        if (m_DebrisxXml_List.Count > 0)
        {
            for (int i = 0; i < m_DebrisxXml_List.Count; i++)
            {
                if (id == m_DebrisxXml_List[i].id)
                {
                    return m_DebrisxXml_List[i].introduce;
                }
            }
        }
        return null;
    }
    /// <summary>
    /// 通过ID知道是否能出碎片合成界面
    /// </summary>
    /// <returns></returns>
    public bool GetCompoundType(int id)
    {
        if (m_DebrisxXml_List.Count > 0)
        {
            for (int i = 0; i < m_DebrisxXml_List.Count; i++)
            {
                if (id == m_DebrisxXml_List[i].id)
                {
                    // compoundId is split on ':'; a value with a colon, such as 12:3, yields two
                    // parts and returns true, while 12 yields one part and returns false.
                    string[] isRed = m_DebrisxXml_List[i].compoundId.Split(':');
                    if (isRed.Length > 1)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
        }
        // Reached when the list is empty or no row has this id.
        return false;
    }

    /// <summary>
    /// 获取合成表的数据
    /// </summary>
    /// <returns></returns>
    public DebrisXmlData GetChipDebrisCompoundId(int id)
    {
        if (m_DebrisxXml_List.Count != 0)
        {
            for (int i = 0; i < m_DebrisxXml_List.Count; i++)
            {

                if (id == m_DebrisxXml_List[i].id)
                {
                    return m_DebrisxXml_List[i];
                }
            }
        }
        return null;
    }
    #endregion


    #region 消耗品/背包/仓库
    public void SaveConsumingXmlData(ConsumingXmlData xmlData)
    {
        m_ConsumingXml_List.Add(xmlData);
    }

    /// <summary>
    /// 根据ID消耗品的数据
    /// </summary>
    /// <returns></returns>
    public ConsumingXmlData GetConsumingXmlData(int id)
    {
        // The Count check only skips the loop; an empty list would return null either way.
        if (m_ConsumingXml_List.Count > 0)
        {
            for (int i = 0; i < m_ConsumingXml_List.Count; i++)
            {
                if (m_ConsumingXml_List[i].id == id)
                {
                    return m_ConsumingXml_List[i];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// 获取多有品阶的描述
    /// </summary>
    /// <returns></returns>
    public string GetConsumingIntroduce(int id)
    {
        if (m_ConsumingXml_List.Count > 0)
        {
            for (int i = 0; i < m_ConsumingXml_List.Count; i++)
            {
                if (m_ConsumingXml_List[i].id == id)
                {
                    return m_ConsumingXml_List[i].introduce;
                }
            }
        }
        return null;
    }
    #endregion

    #region 装备数据
    public void SaveEquipXmlData(EquipXmlData xmldata)
    {
        m_EquipXml_List.Add(xmldata);
    }

    /// <summary>
    /// 通过传入的装备ID获取装备数据
    /// </summary>
    /// <param name="equipid"></param>
    /// <returns></returns>
    public EquipXmlData GetEquipDataById(int equipid)
    {
        for (int i = 0; i < m_EquipXml_List.Count; i++)
        {
            if (equipid == m_EquipXml_List[i].id)
            {
                return m_EquipXml_List[i];
            }
        }

        return null;
    }
    /// <summary>
    /// 设置数据给属性
    /// </summary>
    /// <param name="type"></param>
    /// <param name="basic"></param>
    /// <param name="ratio"></param>
    /// <param name="level"></param>
    /// <returns></returns>
    public Attribute AttributeValue(int type, int basic, int ratio, int level)
    {
        // Plain factory that copies the four arguments into a new Attribute without checking them.
        Attribute data = new Attribute();
        data.type = type;      
        data.basic = basic;
        data.ratio = ratio;
        data.level = level;
        return data;
    }

    /// <summary>
    /// 属性排序
    /// </summary>
    /// <param name="attributelist"></param>
    /// <returns></returns>
    public List<Attribute> StorAttribute(List<Attribute> attributelist)
    {
        // Ascending bubble sort by type, done in place on the caller's list, which is also
        // returned; the strict greater-than keeps equal types in their original order, e.g. types
        // 3, 1, 2 become 1, 2, 3. The Attribute created here only serves as the swap holder and is
        // overwritten before it is read.
        Attribute att = new Attribute();
        for (int i = 0; i < attributelist.Count; i++)
        {
            for (int a = 0; a < attributelist.Count - i - 1; a++)
            {
                if (attributelist[a].type > attributelist[a + 1].type)
                {
                    att = attributelist[a + 1];
                    attributelist[a + 1] = attributelist[a];
                    attributelist[a] = att;
                }
            }
        }
        return attributelist;
    }
    #endregion

    #region 礼包数据
    public void SaveGiftBag(GitfBagXmlData gift)
    {
        m_GitfBagXml_List.Add(gift);
    }

    /// <summary>
    /// 根据ID礼包的数据
    /// </summary>
    /// <returns></returns>
    public GitfBagXmlData GetGiftBagDataById(int id)
    {
        // Same first-match scan by id; GetXmlTotalData uses it for type 21 and skips the fill when
        // it returns null.
        for (int i = 0; i < m_GitfBagXml_List.Count; i++)
        {
            if (m_GitfBagXml_List[i].id == id)
            {
                return m_GitfBagXml_List[i];
            }
        }
        return null;
    }
    /// <summary>
    /// 根据ID礼包的数据
    /// </summary>
    /// <returns></returns>
    public string GetGiftBagIntroduceById(int id)
    {
        for (int i = 0; i < m_GitfBagXml_List.Count; i++)
        {
            if (m_GitfBagXml_List[i].id == id)
            {
                return m_GitfBagXml_List[i].introduce;
            }
        }
        return null;
    }
    #endregion


    #region 卡牌等级经验 
    /// <summary>
    /// 保存玩家等级经验表
    /// </summary>
    /// <param name="level"></param>
    /// <param name="exp"></param>
    public void SaveHeroLevelExp(int level, int exp)
    {
        // Each call appends a new row, so saving the same level twice keeps both and GetHeroExp
        // returns the first.
        HeroLevelXmlData tempData = new HeroLevelXmlData();

        tempData.level = level;
        tempData.exp = exp;

        m_HeroLevelXml_List.Add(tempData);
    }
    /// <summary>
    /// 获取玩家当前等级所需经验
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    public int GetHeroExp(int level)
    {
        for (int i = 0; i < m_HeroLevelXml_List.Count; i++)
        {
            if (m_HeroLevelXml_List[i].level == level)
            {
                return m_HeroLevelXml_List[i].exp;
            }
        }
        // -1 marks a level missing from the table, letting callers tell it apart from a real
        // experience amount.
        return -1;
    }
    #endregion

    #region VIP
    /// <summary>
    /// 根据VIP等级获取VIP表中的数据
    /// </summary>
    /// <returns></returns>
    public VIPLimitXMLDdata GetVIPLimitDatd()
    {
        // The VIP list is filled lazily on the first call by copying each field of TFGameManager's
        // loaded VIP rows into new VIPLimitXMLDdata objects; if that source is empty the list
        // stays empty and the copy is tried again on every call.
        if (m_VIPLimitXML_List.Count <= 0)
        {
            List<VipData> tempList = TFGameManager.instance.mtfGameXmlData.lsVipData;

            for (int i = 0; i < tempList.Count; i++)
            {
                VIPLimitXMLDdata vipdata = new VIPLimitXMLDdata();
                vipdata.vipLevel = tempList[i].vipLevel;
                vipdata.heroNum = tempList[i].heroNum;
                vipdata.packNum = tempList[i].packNum;
                vipdata.fightNum = tempList[i].fightNum;
                vipdata.challengeNum = tempList[i].challengeNum;
                vipdata.trainNum = tempList[i].trainNum;
                vipdata.masterNum = tempList[i].masterNum;
                vipdata.buyFightNum = tempList[i].buyFightNum;
                vipdata.pkNum = tempList[i].pkNum;
                vipdata.buyDiamond = tempList[i].buyDiamond;
                m_VIPLimitXML_List.Add(vipdata);
            }
        }

        // The row returned depends on the player's VIP level at call time, not on any argument; a
        // level with no row gives null.
        int viplevel = HeroDataManage.GetInstance.playerBasicData.VIPLevel;

        for (int i = 0; i < m_VIPLimitXML_List.Count; i++)
        {
            if (m_VIPLimitXML_List[i].vipLevel == viplevel)
            {
                return m_VIPLimitXML_List[i];
            }
        }

        return null;
    }
    #endregion


    #region 碎片/高级 合成播放

    public void SaveHunt(HuntXmlData data)
    {
        m_HuntXml_List.Add(data);
    }

    /// <summary>
    /// 根据类型，返回播放数据
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public List<HuntXmlData> GetHuntTypeData(int type)
    {
        // Type 1 selects rows with low above zero, 2 rows with middle above zero, 3 rows with
        // height above zero; any other type returns an empty list, never null. A row is added at
        // most once per call but can match several types, e.g. a row with low 1 and middle 2
        // appears for both type 1 and type 2.
        List<HuntXmlData> tempData = new List<HuntXmlData>();
        for (int i = 0; i < m_HuntXml_List.Count; i++)
        {
            if (m_HuntXml_List[i].low > 0 && type ==1)//整合播放
            {
                tempData.Add(m_HuntXml_List[i]);
            }
            else if (m_HuntXml_List[i].middle > 0 && type ==2)//精英播放
            {
                tempData.Add(m_HuntXml_List[i]);
            }
            else if (m_HuntXml_List[i].height > 0 && type == 3)//高级播放
            {
                tempData.Add(m_HuntXml_List[i]);
            }
        }
        return tempData;
    }
    #endregion

    #region 道具数据 

    /// <summary>
    /// 道具的数据结构赋值
    /// </summary>
    /// <param name="id"></param>
    /// <param name="type"></param>
    /// <returns></returns>
    public PropData GetXmlTotalData(int id, int type)
    {
        // Starts as a default PropData, so an unrecognised type or an id missing from its table
        // returns this empty object rather than null.
        PropData data = new PropData();

        // Types 11 and 1 to 4 read the consumable table, 21 gift bags, 31 equipment, 41 and 61 the
        // debris table, and 51 heroes.
        if (type == 11 || type == 1 || type == 2 || type == 3 || type == 4)
        {
            ConsumingXmlData xmldata = GetConsumingXmlData(id);
            if (xmldata != null)
            {
                // PropdataBack replaces the default object with name, icon, quality, type and id,
                // then the table row adds the id, price and introduction.
                data = PropdataBack(xmldata.itemIcon, xmldata.quality, type, xmldata.name,id);
                data.propID = xmldata.id;
                // isRandom is always taken from the debris table for this id, whatever the item
                // category, so it is false unless a debris row with the same id has a colon in its
                // compoundId.
                data.isRandom = GetInstance.GetCompoundType(data.propID) == true;

                data.propPrice = xmldata.sailPrice;
                data.propIntroduce = xmldata.introduce;
            }
        }
        else if (type == 21)
        {
            GitfBagXmlData xmldata = GetGiftBagDataById(id);
            if (xmldata != null)
            {
                data = PropdataBack(xmldata.itemIcon, xmldata.quality, type, xmldata.name, id);
                data.propID = xmldata.id;
                data.isRandom = GetInstance.GetCompoundType(data.propID) == true;

                // Gift bags get no price in this mapping, so it is set to zero.
                data.propPrice = 0;
                data.propIntroduce = xmldata.introduce;
            }

        }
        else if (type == 31)
        {
            EquipXmlData xmldata = GetEquipDataById(id);
            if (xmldata != null)
            {
                data = PropdataBack(xmldata.itemIcon, xmldata.quality, type, xmldata.name, id);
                data.propID = xmldata.id;
                data.isRandom = GetInstance.GetCompoundType(data.propID) == true;

                // Equipment uses strongPrice as its price and has no introduction.
                data.propPrice = xmldata.strongPrice;
                data.propIntroduce = null;
            }
        }
        else if (type == 41 || type == 61)
        {
            DebrisXmlData xmldata = GetChipDebrisCompoundId(id);
            if (xmldata != null)
            {
                data = PropdataBack(xmldata.itemIcon, xmldata.quality, type, xmldata.name, id);
                data.propID = xmldata.id;
                data.isRandom = GetInstance.GetCompoundType(data.propID) == true;

                data.propPrice = xmldata.sailPrice;
                data.propIntroduce = xmldata.introduce;
            }
        }
        else if (type == 51)
        {
            HeroXmlData xmldata = GetHeroIdData(id);
            if (xmldata != null)
            {
                // Heroes pass their star count in the quality slot and set only propID afterwards,
                // leaving price, introduction and isRandom at their defaults.
                data = PropdataBack(xmldata.itemIcon, xmldata.star, type, xmldata.heroName,id);
                data.propID = id;
            }
        }

        return data;
    }

    /// <summary>
    /// 给道具id于规格赋值
    /// </summary>
    /// <param name="itemicon"></param>
    /// <param name="quality"></param>
    /// <param name="type"></param>
    /// <returns></returns>
    private PropData PropdataBack(int itemicon,int quality,int type,string name,int id)
    {
        // The item id is stored as propServerID and the icon as propItemID; propID and the other
        // fields are left for the caller to set.
        PropData propdata = new PropData()
        {
            propName = name,
            propItemID = itemicon,
            propQuality = quality,
            propTypeID = type,
            propServerID = id
        };

        return propdata;
    }
    #endregion

    #region 签到
    /// <summary>
    /// 保存签到相关
    /// </summary>
    /// <param name="signin"></param>
    public void SaveSignIn(SignInXmlData signin)
    {
        m_SignInXml_List.Add(signin);
    }
    /// <summary>
    /// 根据日期获取相关数据
    /// </summary>
    /// <returns></returns>
    public SignInXmlData GetSignInData(int date)
    {
        // Returns the first row whose date equals the argument, or null when none does.
        for (int i = 0; i < m_SignInXml_List.Count; i++)
        {
            if (m_SignInXml_List[i].date == date)
            {
                return m_SignInXml_List[i];
            }
        }
        return null;
    }
    #endregion

    #region 日常任务
    /// <summary>
    /// 存储玩家日常任务数据
    /// </summary>
    /// <param name="data"></param>
    public void SaveDayTask(DayTaskXmlData data)
    {
        m_DayTaskXml_List.Add(data);
    }
    /// <summary>
    /// 获得玩家日常任务的数据
    /// </summary>
    /// <returns></returns>
    public List<DayTaskXmlData> GetDayTaskData
    {
        get
        {
            // Returns the stored list itself, so changes made through it show up in later reads.
            return m_DayTaskXml_List;
        }
    }

    /// <summary>
    /// 存储日常任务奖励
    /// </summary>
    /// <param name="data"></param>
    public void SaveDayTaskReward(SignInXmlData data)
    {
        m_DayTaskReward_List.Add(data);
    }
    /// <summary>
    /// 根据奖励ID获得对应的奖励数据
    /// </summary>
    /// <returns></returns>
    public SignInXmlData GetDayTaskRewardData(int id)
    {
        for (int i = 0; i < m_DayTaskReward_List.Count; i++)
        {
            if (m_DayTaskReward_List[i].date == id)
            {
                return m_DayTaskReward_List[i];
            }
        }
        return null;
    }
    #endregion

    #region 所有任务的奖励
    public void SaveGeneralTaskReward(SignInXmlData data,DayTaskXmlData task)
    {
        // The task must not be null, because its targetType is read to compute the category
        // through GeneralTaskDataManage. The new objects made for rewardXml and taskXml are
        // replaced at once by the passed references, so the stored row shares its reward and task
        // objects with the caller.
        GeneralTaskXmlData generTask = new GeneralTaskXmlData();
        generTask.rewardXml = new SignInXmlData();
        generTask.rewardXml = data;
        generTask.taskXml = new DayTaskXmlData();
        generTask.taskXml = task;
        generTask.type = GeneralTaskDataManage.Instance.TargetTaskType(generTask.taskXml.targetType);
        m_GeneralTaskXml_List.Add(generTask);
    }
    /// <summary>
    /// 获得玩家所有任务的数据
    /// </summary>
    /// <returns></returns>
    public List<GeneralTaskXmlData> GetGeneralTaskData
    {
        get
        {
            return m_GeneralTaskXml_List;
        }
    }

    /// <summary>
    /// 根据任务ID获取对应的奖励数据
    /// </summary>
    /// <returns></returns>
    public GeneralTaskXmlData GetGeneralTaskXML(int id)
    {
        for (int i = 0; i < m_GeneralTaskXml_List.Count; i++)
        {
            // Matches on the id of the task row, not of the reward.
            if (id == m_GeneralTaskXml_List[i].taskXml.id)
            {
                return m_GeneralTaskXml_List[i];
            }
        }
        return null;
    }
    /// <summary>
    /// 根据奖励ID,获取对应的奖励内容
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public SignInXmlData GetGeneralTaskRewardData(int id)
    {
        for (int i = 0; i < m_GeneralTaskXml_List.Count; i++)
        {
            // Same match as GetGeneralTaskXML, returning only the reward part of the row.
            if (m_GeneralTaskXml_List[i].taskXml.id == id)
            {
                return m_GeneralTaskXml_List[i].rewardXml;
            }
        }
        return null;
    }
    #endregion
    #region  副本任务的奖励
    public void SavePointForData(PointForXmlData point)
    {
        m_PointForXml_List.Add(point);
    }
    /// <summary>
    /// 获得副本任务的数据
    /// </summary>
    /// <returns></returns>
    public List<PointForXmlData> GetPointForData
    {
        get
        {
            return m_PointForXml_List;
        }
    }

    /// <summary>
    /// 根据奖励ID,获取对应的奖励内容
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public SignInXmlData GetPointForRewardData(int id)
    {
        for (int i = 0; i < m_PointForXml_List.Count; i++)
        {
            // Matches on mapId and returns the first matching row's rewardData, or null.
            if (m_PointForXml_List[i].mapId == id)
            {
                return m_PointForXml_List[i].rewardData;
            }
        }
        return null;
    }
    #endregion

    #region 竞技场奖励
    public SignInXmlData GetPKRewardData(int id)
    {
        for (int i = 0; i < m_PKFightXmlData_List.Count; i++)
        {
            if (m_PKFightXmlData_List[i].id == id)
            {
                // Builds a new reward object on each call, copying coins, diamond, exp and exploit
                // and putting items into consum, so callers get the same reward type used by the
                // sign-in and task lookups.
                SignInXmlData rewardData = new SignInXmlData()
                {
                    coins = m_PKFightXmlData_List[i].coins,
                    diamond = m_PKFightXmlData_List[i].diamond,
                    exp = m_PKFightXmlData_List[i].exp,
                    exploit = m_PKFightXmlData_List[i].exploit,
                    consum = m_PKFightXmlData_List[i].items,
                };
                
                return rewardData;
            }
        }
        return null;
    }
    #endregion

    #region N训练所需要的金钱

    /// <summary>
    /// 训练所需要区间的金钱
    /// </summary>
    /// <param name="money"></param>
    public void SaveTrainMoneyXml(TrainLevelMoney money)
    {
        m_LevelMoney_List.Add(money);
    }

    /// <summary>
    /// 根据主角等级，获取表中数据
    /// </summary>
    /// <param name="level"></param>
    public TrainLevelMoney GetTrainMoneyData(int level)
    {
        // Indexes by level directly rather than searching: level 3 reads the entry at index 3, the
        // fourth saved; level 0 or below returns null, and a level at or past the list count
        // throws from the List indexer.
        if ((level-1)>=0)
        {
            return m_LevelMoney_List[level];
        }
        return null;
    }
   
    #endregion

    #region 竞技场技能xml数据
    /// <summary>
    /// 根据武将id获取相关参数数据
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public PKSkillData GetPkSkillData(int id)
    {      
        // Rows come straight from TFGameManager's loaded PK skill list rather than from a Save
        // method; the first row with a matching id wins.
        int Pknum = TFGameManager.instance.mtfGameXmlData.lsPKSkillData.Count;

        for (int i = 0; i < Pknum; i++)
        {
            if (id == TFGameManager.instance.mtfGameXmlData.lsPKSkillData[i].id)
            {
                return TFGameManager.instance.mtfGameXmlData.lsPKSkillData[i];
            }
        }
        return null;
    }
    /// <summary>
    /// 根据武将id获取攻击力和战斗力
    /// </summary>
    /// <param name="atk"></param>
    /// <param name="hp"></param>
    /// <param name="pkID"></param>
    /// <returns></returns>
    public int PKSkillPower(int atk,int hp,int pkID)
    {
        PKSkillData xml = GetPkSkillData(pkID);
        if (xml != null)
        {
            // Power is hp plus attack scaled by the skill's hurtArg, cast to int: atk 100, hp 500
            // and hurtArg 1.5 give 650; without a skill row the attack is unscaled, giving 600.
            return (int)(hp + (atk * xml.hurtArg));
        }
        return hp + atk;
    }

    /// <summary>
    /// Returns attack scaled by the skill's hurtArg, cast to int (atk 100 with hurtArg 1.5 gives
    /// 150); an unknown pkID returns atk unchanged.
    /// </summary>
    public int PKSkillHunt(int atk,int pkID)
    {
        PKSkillData xml = GetPkSkillData(pkID);

        if (xml != null)
        {
            return (int)(atk * xml.hurtArg);
        }
        return atk;
    }
    #endregion

    #region 元神XML表数据解析

    /// <summary>
    /// 通过ID获取元神数据
    /// </summary>
    public SoulXmlData GetSoulData(int id)
    {
        for (int i = 0; i < m_SoulXmlData_List.Count; i++)
        {
            if (id == m_SoulXmlData_List[i].id)
            {
                return m_SoulXmlData_List[i];
            }
        }
        return null;
    }
    /// <summary>
    /// 通过等级获取该等级战斗力数据
    /// </summary>
    public float GetSoulFightValue(int id, int number)
    {
        // A null dictionary gives 0, as does an unknown id or a number outside 1 to the list
        // count: for an id with values 10, 20, 30, number 2 returns 20 while number 0 or 4 returns
        // 0.
        if (dic_SoulFightValue == null)
        {
            return 0;
        }

        List<float> lisTemp = new List<float>();

        // Scans the entries for the key instead of indexing the dictionary; an id with no entry
        // leaves the empty list, which falls through to 0.
        foreach (var item in dic_SoulFightValue)
        {
            if (item.Key == id)
            {
                lisTemp = item.Value;
                break;
            }
        }

        // Walks to index number-1 instead of indexing directly, so an out-of-range number returns
        // 0 instead of throwing.
        for (int i = 0; i < lisTemp.Count; i++)
        {
            if (i == number - 1)
            {
                return lisTemp[i];
            }
        }
        return 0;
    }
    #endregion

    #region N竞技场兑换暂存数据
    /// <summary>
    /// Exchange rows grouped by materialId and kept in ascending key order by the SortedDictionary;
    /// it is created in the constructor.
    /// </summary>
    private SortedDictionary<int, List<PkExchange>> sort_PkExchange_List;
    /// <summary>
    /// 排序数据列表
    /// </summary>
    /// <param name="exchange"></param>
    public void SavePKExchange(PkExchange exchange)
    {
        // The first row for a materialId creates its list; later rows with the same materialId are
        // appended in save order.
        if (!sort_PkExchange_List.ContainsKey(exchange.materialId))
        {
            List<PkExchange> temp = new List<PkExchange>();
            sort_PkExchange_List.Add(exchange.materialId, temp);
        }
        sort_PkExchange_List[exchange.materialId].Add(exchange);
    }
    /// <summary>
    /// 获取竞技场兑换表对应类型数据
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public List<PkExchange> GetPKExchange(int type)
    {
        // The type argument is compared with the materialId keys; the stored list itself is
        // returned, so callers share it, and an absent key gives null.
        if (sort_PkExchange_List != null)
        {
            //KeyValuePair<key,value>key与value一一对应
            foreach (KeyValuePair<int, List<PkExchange>> item in sort_PkExchange_List)
            {
                if (type == item.Key)
                {
                    return item.Value;
                }
            }
        }
         return null;
    }
    #endregion
}
