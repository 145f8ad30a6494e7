/*
 * Holds the player's PK data in one lazily created shared instance: owned souls, equipped souls,
 * battle records, ranking and flicker lists. Most lookups are linear scans by serverId, soulId or
 * recordId, and each returns the first match. The owned-soul counts depend on the equipped list:
 * equipped souls keep an entry at count 0, and one copy is subtracted when counts are refreshed.
 * The PK fight value adds up table values for the equipped souls, using StoreXMLDataManage's
 * per-soul value table.
 */
using System.Collections.Generic;
public class PKDataManage
{
    //我的魂技列表
    public List<ServerSoulData> m_ServerSoulData_List;
    //战报列表
    public List<RecordData> m_RecordData_List;
    //排行榜
    public List<RankData> m_PKRankTotal_List;
    //装备的魂技列表
    public List<ServerSoulData> m_EquipSoul_List;
    //闪光列表
    public List<FlickerList> m_MagicFlicker_List;

    /// <summary>
    /// This is created on the first read of Instance. The public constructor can still make
    /// separate instances that do not share these lists.
    /// </summary>
    private static PKDataManage instance;

    /// <summary>
    /// Every list starts empty, so the lookups and loops below never meet a null list.
    /// </summary>
    public PKDataManage()
    {
        m_ServerSoulData_List = new List<ServerSoulData>();
        m_RecordData_List = new List<RecordData>();
        m_PKRankTotal_List = new List<RankData>();
        m_EquipSoul_List = new List<ServerSoulData>();
        m_MagicFlicker_List = new List<FlickerList>();
    }

    public static PKDataManage Instance
    {
        get 
        { 
            if(instance == null)
            {
                instance = new PKDataManage();
            }
            return instance; 
        }
    }

    #region 服务器数据

    #region 魂技列表
    /// <summary>
    /// 获取魂技信息
    /// </summary>
    /// <param name="serverId"></param>
    /// <returns></returns>
    public ServerSoulData GetSoulData(int serverId)
    {
        // This scans by serverId and returns the first match, or null when the list is empty or
        // has no such entry.
        for(int i = 0; i < m_ServerSoulData_List.Count; i++)
        {
            if(m_ServerSoulData_List[i].serverId == serverId)
            {
                return m_ServerSoulData_List[i];
            }
        }

        return null;
    }

    /// <summary>
    /// 根据id获取魂技信息
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public ServerSoulData GetSoulDataById(int id)
    {
        // This is the same scan keyed on soulId. If several entries share a soulId, the first one
        // wins.
        for (int i = 0; i < m_ServerSoulData_List.Count; i++)
        {
            if (m_ServerSoulData_List[i].soulId == id)
            {
                return m_ServerSoulData_List[i];
            }
        }

        return null;
    }

    /// <summary>
    /// 更新魂技数量
    /// </summary>
    /// <param name="soulId"></param>
    public void UpdateSoulValue(int soulId,int count)
    {
        for(int i = 0;i < m_ServerSoulData_List.Count;i++)
        {
            if(m_ServerSoulData_List[i].soulId == soulId)
            {
                // Only the first entry with this soulId is touched, and then the loop breaks, so
                // the Remove below never goes on iterating over the shifted list.
                bool isNotEquip = true;
                for (int j = 0; j < m_EquipSoul_List.Count; j++)
                {
                    if (soulId == m_EquipSoul_List[j].soulId)
                    {
                        isNotEquip = false;
                        break;
                    }
                }
                // A zero count drops the entry only when the soul is not equipped. An equipped
                // soul keeps its entry at count 0, so it can still be found by soulId. Example:
                // soul 5 with count 0 is kept if equipped and removed otherwise.
                if(count == 0)
                {
                    if(isNotEquip)
                    {
                        m_ServerSoulData_List.Remove(m_ServerSoulData_List[i]);
                    }
                    else
                    {
                        m_ServerSoulData_List[i].count = 0;
                    }
                }
                else
                {
                    m_ServerSoulData_List[i].count = count;
                }
                break;
            }
        }
    }

    /// <summary>
    /// 更新魂技信息
    /// </summary>
    /// <param name="soul"></param>
    public void UpdateSoulValueByServerID(ServerSoulData soul)
    {
        // This replaces the whole entry matched by serverId, or appends when none matches. Unlike
        // AddSoulData it does not call SortSoul, so an appended entry stays at the end.
        for (int i = 0; i < m_ServerSoulData_List.Count; i++)
        {
            if (m_ServerSoulData_List[i].serverId == soul.serverId)
            {
                m_ServerSoulData_List[i] = soul;
                return;
            }
        }

        m_ServerSoulData_List.Add(soul);
    }

    /// <summary>
    /// 更新魂技数量
    /// </summary>
    /// <param name="soulId"></param>
    /// <param name="isAdd"></param>
    public void UpdateSoulCount(int soulId, bool isAdd)
    {
        for (int i = 0; i < m_ServerSoulData_List.Count; i++)
        {
            if (m_ServerSoulData_List[i].soulId == soulId)
            {
                // This adds or removes one copy. A decrement stops at 0, so the count never goes
                // negative. An absent soulId changes nothing.
                if (isAdd)
                {
                    m_ServerSoulData_List[i].count++;
                }
                else
                {
                    if (m_ServerSoulData_List[i].count > 0)
                    {
                        m_ServerSoulData_List[i].count--;
                    }
                }
                break;
            }
        }
    }

    /// <summary>
    /// 魂技数量是否为0
    /// </summary>
    /// <param name="soulId"></param>
    /// <returns></returns>
    public bool IsSoulCountZero(int soulId)
    {
        // This returns false when the soul is absent, so false does not mean the player owns
        // copies.
        for (int i = 0; i < m_ServerSoulData_List.Count; i++)
        {
            if (m_ServerSoulData_List[i].soulId == soulId && m_ServerSoulData_List[i].count == 0)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 添加一条魂技数据
    /// </summary>
    /// <param name="soul"></param>
    public void AddSoulData(ServerSoulData soul)
    {
        bool isNoSoul = true;
        for (int i = 0; i < m_ServerSoulData_List.Count; i++)
        {
            // For an existing soul, one copy is subtracted when it is equipped, so the stored
            // count is the spare copies. Example: the server reports 3 and the soul is equipped,
            // so 2 is stored; if it is not equipped, 3 is stored.
            if (m_ServerSoulData_List[i].soulId == soul.soulId)
            {
                isNoSoul = false;
                if (IsEquipSoul(soul.soulId))
                {
                    m_ServerSoulData_List[i].count = soul.count - 1;
                }
                else
                {
                    m_ServerSoulData_List[i].count = soul.count;
                }
                break;
            }
        }

        // A new soul is appended with its count unchanged, then the list is sorted again.
        if (isNoSoul)
        {
            m_ServerSoulData_List.Add(soul);
            SortSoul();
        }
    }

    /// <summary>
    /// 是否已装备
    /// </summary>
    /// <param name="soulId"></param>
    /// <returns></returns>
    public bool IsEquipSoul(int soulId)
    {
        for (int i = 0; i < m_EquipSoul_List.Count; i++)
        {
            if (m_EquipSoul_List[i].soulId == soulId)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 获取魂技列表
    /// </summary>
    /// <returns></returns>
    public List<ServerSoulData> GetSoulList()
    {
        // The entries are copied into a new list, so callers can add, remove or reorder without
        // changing the stored list. The entries themselves are the same objects.
        List<ServerSoulData> tempList = new List<ServerSoulData>();
        for (int i = 0; i < m_ServerSoulData_List.Count; i++)
        {
            tempList.Add(m_ServerSoulData_List[i]);
        }

        return tempList;
    }

    /// <summary>
    /// 魂技排序
    /// </summary>
    public void SortSoul()
    {
        // This is a bubble sort by descending soulId that swaps adjacent pairs in place. Example:
        // soulIds 3,7,5 become 7,5,3. Entries with equal soulId keep their order.
        for (int i = 0; i < m_ServerSoulData_List.Count; i++)
        {
            for (int j = 0; j < m_ServerSoulData_List.Count - i - 1; j++)
            {
                if (m_ServerSoulData_List[j].soulId < m_ServerSoulData_List[j + 1].soulId)
                {
                    ServerSoulData tempVariable = m_ServerSoulData_List[j + 1];
                    m_ServerSoulData_List[j + 1] = m_ServerSoulData_List[j];
                    m_ServerSoulData_List[j] = tempVariable;
                }
            }
        }
    }

    /// <summary>
    /// 获取拥有魂技的数量
    /// </summary>
    /// <returns></returns>
    public int SoulListCount()
    {
        int number = 0;
        for (int i = 0; i < m_ServerSoulData_List.Count; i++)
        {
            // Entries kept at count 0, which are the equipped souls left by UpdateSoulValue, are
            // not counted.
            if (m_ServerSoulData_List[i].count >= 1)
            {
                number += 1;
            }
        }
        return number;
    }
    #endregion

    #region 战报
    /// <summary>
    /// 获取战报数据
    /// </summary>
    /// <param name="recordId"></param>
    /// <returns></returns>
    public RecordData GetRecordData(int recordId)
    {
        // This looks up a record by recordId and returns null when none is found.
        for (int i = 0; i < m_RecordData_List.Count; i++)
        {
            if (m_RecordData_List[i].recordId == recordId)
            {
                return m_RecordData_List[i];
            }
        }

        return null;
    }
    #endregion

    #region 计算pk战力
    /// <summary>
    /// 计算pk战力
    /// </summary>
    /// <returns></returns>
    public float PKSoulValue()
    {
        // This adds the table value of each equipped soul except type 2. Example: equipped souls
        // of types 1,2,1 give the sum of the two type-1 souls only.
        float fightValue = 0;
        // The table is fetched once here and passed to Value for every equipped soul.
        Dictionary<int, List<float>> dic_SoulFightValue = StoreXMLDataManage.GetInstance.dic_SoulFightValue;
        for (int i = 0; i < m_EquipSoul_List.Count; i++)
        {
            //绝杀魂技，pk中不显示
            if(m_EquipSoul_List[i].type != 2)
            {
                fightValue += Value(m_EquipSoul_List[i].soulId, dic_SoulFightValue);
            }
        }
        return fightValue;
    }

    /// <summary>
    /// 获取魂技的战力
    /// </summary>
    /// <param name="id"></param>
    /// <param name="dic_SoulFightValue"></param>
    /// <returns></returns>
    public float Value(int id,Dictionary<int, List<float>> dic_SoulFightValue)
    {
        float fightValue = 0;
        // A null table gives 0. An id with no matching key also gives 0.
        if (dic_SoulFightValue == null)
            return fightValue;

        // This walks the entries until the key matches, which gives the same result as a key
        // lookup. Only positive values are added: 10, -2 and 5 give 15.
        foreach (KeyValuePair<int, List<float>> kv in dic_SoulFightValue)
        {
            if (id == kv.Key)
            {
                for(int i = 0; i < kv.Value.Count; i++)
                {
                    if (kv.Value[i] > 0)
                        fightValue += kv.Value[i];
                }
                break;
            }
        }
        return fightValue;
    }
    #endregion

    #endregion
}
